/*
 * Shows a one-button message popup: Show sets both texts and the callback, which the button runs
 * only if given, then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GenericPopup : MonoBehaviour {

	public Text message;
	public Text  Title;
	public Button  button;
	UnityAction call;


	public void Show(string _message,string _TitleText, UnityAction _call)
	{
		message.text = _message;
		Title.text = _TitleText;
		call	     = _call;
	}
	
	public void OnButton()
	{	
		if(call != null)
		{
			call();
		}
		this.gameObject.SetActive(false);
	}

}
