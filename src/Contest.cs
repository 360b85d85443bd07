using SimpleJSON;

/// <summary>
/// A contest's details as ContestDescription shows them. StartDate is already formatted
/// (dd/MM/yy); ContestRound holds the rounds as the server sent them.
/// </summary>
public class Contest
{
    public string ContestName;
    public string ContestId;
    public string StartDate;
    public string EndDate;
    public string Description;
    public string GameTypeId;
    public string GameType;
    public JSONArray ContestRound;
}
