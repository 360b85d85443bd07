/*
 * Fills a row of UI text fields from an AchievementItemModel, and rounds the average score string
 * to a whole number before showing it. AchievementData holds the same kinds of values as plain
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AchievementData
{
    public string Gametype;
    public string category;
    public string average;
    public int wordScore;
    public int RoundScore;
    public int TotalScore;

    public AchievementData()
    {

    }
}

public class Achievement : MonoBehaviour
{

    public Text GametypeTxt, categoryTxt, AverageScoreTxt, wordScoreTxt, RoundScoreTxt, TotalScoreTxt;

    public void Init(AchievementItemModel achieve)
    {
        GametypeTxt.text = achieve.GameType.ToString();
        categoryTxt.text = achieve.Category.ToString();
        // Rounds half up using only the first digit after the last dot: "12.5" becomes "13" and
        // "12.49" becomes "12". The result is written back into the model, so a later Init on the
        // same model finds no dot and shows the value unchanged.
        if (achieve.AverageScore.Contains("."))
        {
            int firstDecimal = int.Parse(achieve.AverageScore.Substring(achieve.AverageScore.LastIndexOf('.') + 1, 1));
            if (firstDecimal >= 5)
            {
                achieve.AverageScore = (int.Parse(achieve.AverageScore.Substring(0, achieve.AverageScore.LastIndexOf('.'))) + 1).ToString();
            }
            else
            {
                achieve.AverageScore = achieve.AverageScore.Substring(0, achieve.AverageScore.LastIndexOf('.'));
            }
        }
        AverageScoreTxt.text = achieve.AverageScore;
        wordScoreTxt.text = achieve.HighWordScore.ToString();
        RoundScoreTxt.text = achieve.HighRoundScore.ToString();
        TotalScoreTxt.text = achieve.HighScore.ToString();
    }
}
