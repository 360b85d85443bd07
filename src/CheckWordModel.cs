using System.Collections.Generic;

/// <summary>
/// A word formed on the classic board, with the cells it lies on.
/// </summary>
public class CheckWordModel
{
	public string word;
	public bool isChecked;
	public List<Cell> WordList;

	public CheckWordModel (string word, bool isChecked, List<Cell> cells)
	{
		this.word = word;
		this.isChecked = isChecked;
		WordList = cells;
	}
}
