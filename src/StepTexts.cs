/// <summary>
/// Root of the tutorial's step-texts JSON: {"steps":[...]}.
/// </summary>
[System.Serializable]
public class StepTexts
{
	public StepText[] steps;
}
