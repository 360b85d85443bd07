/*
 * Holds one player's score record for Unity serialization, keeping the individual scores as a
 * SimpleJSON array that stays null until assigned.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class UserScores
{
    public int userId = 0;
    public int PlayerStateId = 0;
    public string FirstName = string.Empty;
    public string PhotoURL = string.Empty;
    public JSONArray Scores = null;
    public int TotalScore = 0;
    public int BoardId = 0;
    public int GameId = 0;
    public string BoardType;
    public int place = 0;
}
