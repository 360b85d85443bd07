/*
 * Fills a round's title, start date and start time texts from a ContestRoundData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ContestRoundInfo : MonoBehaviour
{
    public Text roundName;
    public Text roundStartDate;
    public Text roundStartTime;

    public void Init(ContestRoundData round)
    {
        roundName.text = round.roundTitle;

        Debug.Log("round.StartTime : " + round.StartTime);

        // DateTime.Parse uses the current culture and throws FormatException if StartTime can't be
        // parsed, leaving both date texts unchanged.
        var t = DateTime.Parse(round.StartTime);

        roundStartDate.text = t.ToString("dd/MM/yyyy");
        roundStartTime.text = t.ToString("HH:mm");
    }
}
