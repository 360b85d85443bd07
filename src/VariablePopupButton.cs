/*
 * Button that shows a model's text and invokes the model's UnityEvent when clicked. It also keeps
 * a reference to the popup that created it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VariablePopupButton : MonoBehaviour
{
    public Text text;
    private UnityEvent onButtonClick;
    private VariablePopup popup;

    public void Init(VariablePopupButtonModel model, VariablePopup _popup)
    {
        text.text = model.buttonText;
        onButtonClick = model.onButtonClick;
        popup = _popup;
    }
    public void OnClick()
    {
        
        onButtonClick.Invoke();
    }
}
