using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player what went wrong in a tutorial step.
/// </summary>
public class TutorialFailureMsgPopup : MonoBehaviour
{
	public Text titleText;
	public Text messageText;

	public void Show (string title, string message)
	{
		titleText.text = title;
		messageText.text = message;
		gameObject.SetActive (true);
	}

	public void OnClose ()
	{
		gameObject.SetActive (false);
	}
}
