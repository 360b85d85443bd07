/*
 * Shows a two-button confirmation whose message is a JSON payload: Show parses it, displays the
 * first entry's FirstName and stores both callbacks, and either button hides the popup after its
 * callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleJSON;

public class GenericConfirmPopup : MonoBehaviour
{
    public Text Title;
    public Text message;
    public Button buttonOk;
    public Button buttonCancel;
    JSONNode data;
    UnityAction<string> callOk;
    UnityAction callCancel;
    public void Show(string _title, string _message, UnityAction<string> _callOk, UnityAction _callCancel)
    {
        data = JSON.Parse(_message);
        this.Title.text = _title;
        this.message.text = AllString.OPPONENTFOUND + "\n" + data[0]["FirstName"].Value;
        this.callOk = _callOk;
        this.callCancel = _callCancel;
    }

    public void OnButtonOk()
    {
        if (this.callOk != null)
        {
            // Passes back the payload parsed in Show, serialized again, so Show must be called
            // before this button is used.
            callOk(data.ToString());
           
        }
        this.gameObject.SetActive(false);
    }
    public void OnButtonCancel()
    {
        if (callCancel != null)
        {
            callCancel();
        }
        this.gameObject.SetActive(false);
    }

}
