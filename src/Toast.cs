/*
 * Shows a message on a panel with a Text child, fades it in, fades it out and hides it. ShowToast
 * wraps long text into at most two lines, then FadInPanel and HidePanel follow through Invoke.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour {

	private Text ErrorMessage;

	public void ShowToast(string textMessage)
	{
		gameObject.SetActive (true);
		ErrorMessage = gameObject.GetComponentInChildren<Text>();
		ErrorMessage.text = ToastString (textMessage);

		// Alpha rises over 1 s. 2 s later it falls to 0.1 over 2 s, then the panel hides. An earlier
		// toast's pending fade and hide are dropped first.
		CancelInvoke ();
		FadOutPanel();
		Invoke ("FadInPanel", 2);
	}

	void FadInPanel()
	{
		gameObject.GetComponent<Image> ().CrossFadeAlpha(0.1f, 2f, false);
		ErrorMessage.CrossFadeAlpha (0.1f, 2f, false);
		Invoke ("HidePanel", 2);
	}


	void FadOutPanel()
	{
		gameObject.GetComponent<Image> ().CrossFadeAlpha(2f, 1f, false);
		ErrorMessage.CrossFadeAlpha (2f, 1f, false);
	}


	void HidePanel()
	{
		gameObject.SetActive (false);
	}


	private string ToastString(string stringMessage)
	{
		StringBuilder stringBuild = new StringBuilder();
		// Messages of 41 characters or fewer are shown as is, with no trailing newline.
		if (stringMessage.Length > 41) 
		{
			int sourceStringIndex = 0;  
			int length = 41;
			// Two passes, so at most two lines are built and text beyond them is dropped. For
			// example, 50 characters without spaces give characters 0–40, then 41–49.
			for (int i = 0; i <= 1; i++) 
			{
				if (sourceStringIndex + 41 > stringMessage.Length) {
					length = Math.Abs (stringMessage.Length - sourceStringIndex);
					Debug.Log ("length : " + 0);
				}
				
				string line = stringMessage.Substring (sourceStringIndex, length);

				if (stringMessage.Length - sourceStringIndex > 41) {
					int lineStart = sourceStringIndex;
					// The scan keeps going downward after a match, so the whitespace closest to
					// the line start sets the break.
					for (int j = sourceStringIndex + 41; j > sourceStringIndex; j--) {
						if (Char.IsWhiteSpace (stringMessage, sourceStringIndex + 41)) {
							sourceStringIndex += 41;
							break;
						}
						if (Char.IsWhiteSpace (stringMessage, j)) {
							line = stringMessage.Substring (sourceStringIndex, j - sourceStringIndex);
							
							sourceStringIndex = j + 1;
						}
					}
					// No whitespace was found, so the line is cut hard at its length.
					if (sourceStringIndex == lineStart)
						sourceStringIndex += length;

				}
				stringBuild.Append (line);
				stringBuild.AppendLine ();

			}
		} else {
			stringBuild.Append (stringMessage);
		}

		return stringBuild.ToString();
	}
}
