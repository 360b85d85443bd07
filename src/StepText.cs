/// <summary>
/// One tutorial step's texts, read from the step-texts JSON.
/// </summary>
[System.Serializable]
public class StepText
{
	public int id;
	public string title;
	public string message;
	public string failureToastMessage;
}
