/*
 * A general confirm dialog: Show fills the title, the message and both button captions and keeps
 * the two callbacks. Each button runs its callback if one is set and then deactivates the popup;
 * Show does not activate the popup itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SampleConfirmPopup : MonoBehaviour {

	public Text  Title;
	public Text  message;
	public Button buttonOk;
	public Button buttonCancel;
	public Text TxtOk;
	public Text TxtCancel;
	UnityAction		callOk;
	UnityAction	 	callCancel;
	
	public void Show(string _title,string _message,string _TxtOk,string _TxtCancel,UnityAction _callOk, UnityAction _callCancel)  {
		Title.text			= _title;
		message.text		= _message;
		TxtOk.text			= _TxtOk;
		TxtCancel.text		= _TxtCancel;
		callOk				= _callOk;
		callCancel			= _callCancel;
	}

	public void OnButtonOk()
	{
		if (callOk != null) {
			callOk.Invoke ();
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
