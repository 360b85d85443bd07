/*
 * Lets a UI panel be dragged sideways inside parentTransform and flips a toggle on each release.
 * Pointer down brings the panel to the front and records where in the panel it was grabbed. Each
 * drag clamps the pointer to the parent's corners, converts it to parent-local space and sets the
 * panel's x so the grab point stays under the pointer, leaving y unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GizmosController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private Vector2 pointerOffset;
    public RectTransform parentTransform;
    private RectTransform panelRectTransform;
    public Toggle switchToggle;

    void Awake()
    {
        panelRectTransform = transform as RectTransform;
    }

    public void OnPointerDown(PointerEventData data)
    {
        panelRectTransform.SetAsLastSibling();
        // pointerOffset is in the panel's own local space; subtracting it in OnDrag keeps the
        // panel from jumping its pivot to the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out pointerOffset);
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (switchToggle == null)
            return;

        // Release fires after a drag too, so ending a drag also flips the toggle.
        switchToggle.isOn = !switchToggle.isOn;
    }

    public void OnDrag(PointerEventData data)
    {
        if (panelRectTransform == null)
            return;

        var clampedPosition = ClampToWindow(data);
        Vector2 localPointerPosition;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentTransform, clampedPosition, data.pressEventCamera, out localPointerPosition))
        {
            panelRectTransform.localPosition = new Vector2(localPointerPosition.x - pointerOffset.x, panelRectTransform.localPosition.y);
        }
    }

    private Vector2 ClampToWindow(PointerEventData data)
    {
        Vector2 rawPointerPosition = data.position;

        Vector3[] corners = new Vector3[4];

        parentTransform.GetWorldCorners(corners);

        // GetWorldCorners gives bottom-left at index 0 and top-right at index 2, which bound the
        // clamp.
        float clampedX = Mathf.Clamp(rawPointerPosition.x, corners[0].x, corners[2].x);
        float clampedY = Mathf.Clamp(rawPointerPosition.y, corners[0].y, corners[2].y);

        return new Vector2(clampedX, clampedY);
    }
}
