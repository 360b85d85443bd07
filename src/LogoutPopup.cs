/*
 * Asks the player to confirm logout with fixed text. The message passed to Show is parsed as JSON
 * and handed back, serialized again, to the OK callback. Either button runs its callback if one is
 * set and then deactivates the popup; Show does not activate the popup itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleJSON;

public class LogoutPopup : MonoBehaviour {

	public Text  Title;
	public Text  message;

	public Button buttonOk;
	public Button buttonCancel;
	JSONNode data;
	UnityAction<string> callOk;
	UnityAction callCancel;

	public void Show(string _title,string _message,UnityAction<string> _callOk, UnityAction _callCancel)  {
		data			= JSON.Parse(_message);
		
		message.text	= AllString.SURELOGOUT;
		
		Title.text		= _title;
		callOk			= _callOk;
		callCancel		= _callCancel;
	}

	public void OnButtonOk()
	{
		if (callOk != null) {
			callOk.Invoke (data.ToString());
		}
		this.gameObject.SetActive (false);
	}

	public void OnButtonCancel()
	{
		if (callCancel != null) {
			callCancel.Invoke ();
		}
		this.gameObject.SetActive (false);
	}
}
