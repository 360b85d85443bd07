/// <summary>
/// A letter and its value, for the classic board.
/// </summary>
public class LaterScoreValue
{
	public string later;
	public int score;

	public LaterScoreValue (string later, int score)
	{
		this.later = later;
		this.score = score;
	}
}
