/*
 * Moves the current screen up while this input field is edited, for fields whose mobile input is
 * hidden. Awake computes an offset once. OnPointerDown tweens the screen's Y to that offset, and
 * OnEndEdit tweens it back to 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldFocus : MonoBehaviour, IPointerDownHandler
{
    private float offset;
    private InputField inputField;

    void Awake()
    {
        inputField = GetComponent<InputField>();
        inputField.onEndEdit.AddListener(OnEndEdit);

        if (!inputField.shouldHideMobileInput) return;

        var fieldCorners = new Vector3[4];
        (transform as RectTransform).GetWorldCorners(fieldCorners);

        var screenCorners = new Vector3[4];
        (ScreenManager.Instance.CurrentScreen.transform as RectTransform).GetWorldCorners(screenCorners);

        var referenceResolution = ScreenManager.Instance.rootCanvas.GetComponent<CanvasScaler>().referenceResolution;

        // Takes the distance of the field's bottom below half the screen's top y and converts it
        // to reference units. With top 1000, bottom 200 and a reference height of 1920, the offset
        // is 576. Fields higher up get 0 and never move.
        offset = Mathf.Max(0f, (0.5f * screenCorners[2].y - fieldCorners[0].y) * referenceResolution.y / screenCorners[2].y);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (offset > 0f)
        {
            if(offset > 300f)
            {
                // The cap overwrites offset itself, so it stays at 300 on later taps.
                offset = 300f;
            }
            LeanTween.moveY(ScreenManager.Instance.CurrentScreen.transform as RectTransform, offset, 0.2f);
        }
    }

    public void OnEndEdit(string s)
    {
        if (offset > 0f)
        {
            LeanTween.moveY(ScreenManager.Instance.CurrentScreen.transform as RectTransform, 0f, 0.2f);
        }
    }
}
