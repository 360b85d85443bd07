/// <summary>
/// One contest round for ContestRoundInfo.Init: its title and its start ("yyyy-MM-dd HH:mm:ss").
/// </summary>
public class ContestRoundData
{
    public string roundTitle;
    public string StartTime;
}
