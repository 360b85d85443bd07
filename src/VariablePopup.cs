/*
 * Generic popup with a title, a message and any number of buttons built from
 * VariablePopupButtonModel entries. Show maximizes the box, removes the old buttons and creates
 * one VariablePopupButton per model. Close and Minimize collapse the popup to its maximize, close
 * and OK buttons and remove the custom buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class VariablePopupButtonModel
{
    public string buttonText;
    public UnityEvent onButtonClick;

    public VariablePopupButtonModel(string _buttonText, UnityEvent _onButtonClick)
    {
        buttonText = _buttonText;
        onButtonClick = _onButtonClick;
    }
}

public class VariablePopup : MonoBehaviour
{
    public Text title;
    public Text message;
    public VariablePopupButton buttonPrefab;
    public Transform buttonsParent;
    public GameObject buttonMaximize;
    public GameObject buttonClose;
    public GameObject box;
    public GameObject bg;
    public GameObject OkBtn;

    public void Show(string _title, string _message, VariablePopupButtonModel[] buttonModels)
    {
        gameObject.SetActive(true);
        // Maximize runs before the content is set. OkBtn is hidden here because Minimize turns it
        // on.
        Maximize();
        OkBtn.SetActive(false);
        title.text = _title;
        message.text = _message;
        ClearButtons();
        // When no models are given, the container stays hidden, because ClearButtons has just
        // hidden it.
        if (buttonModels.Length > 0)
            buttonsParent.gameObject.SetActive(true);
        for (int i = 0; i < buttonModels.Length; ++i)
        {
            VariablePopupButton button = Instantiate(buttonPrefab, buttonsParent, false);
            button.Init(buttonModels[i], this);
        }
    }
    public void Close()
    {
        Minimize();
    }
    private void ClearButtons()
    {
        // Destroy is deferred, so old buttons briefly exist alongside new ones until the end of
        // the frame.
        foreach (Transform child in buttonsParent)
        {
            GameObject.Destroy(child.gameObject);
        }
        buttonsParent.gameObject.SetActive(false);
    }
    public void Minimize()
    {
        box.SetActive(false);
        buttonMaximize.SetActive(true);
        buttonClose.SetActive(true);
        bg.SetActive(false);
        ClearButtons();
        OkBtn.SetActive(true);
    }
    public void Maximize()
    {
        box.SetActive(true);
        buttonMaximize.SetActive(false);
        buttonClose.SetActive(false);
        bg.SetActive(true);
    }

    public void OnCloseTutorialClick()
    {
        // Shows a confirm popup with the two button labels and passes TutorialManager's
        // OnBackToGame and null as its callbacks.
        ScreenManager.Instance.ShowConfirm(AllString.POPUPTITLE, AllString.SURECLOSETUTORIAL, AllString.BUTTONJaa, AllString.BUTTONNee, TutorialManager.Instance.OnBackToGame, null);
    }
}
