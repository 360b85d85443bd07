/// <summary>
/// A letter and its value, for the rule validators.
/// </summary>
public class LetterScoreModel
{
	public string Letter;
	public int Score;

	public LetterScoreModel (string Letter, int Score)
	{
		this.Letter = Letter;
		this.Score = Score;
	}
}
