using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's score screen after the practice round is submitted.
/// </summary>
public class TutorialIntermediateScreen : MonoBehaviour
{
	public Text totalScoreText;

	public void showOnSubmitRound (int totalScore)
	{
		totalScoreText.text = AllString.TOTAL + ": " + totalScore;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Hides the screen and moves the tutorial on to its next step.
	/// </summary>
	public void OnContinue ()
	{
		gameObject.SetActive (false);
		TutorialManager.Instance.OnContinue ();
	}
}
