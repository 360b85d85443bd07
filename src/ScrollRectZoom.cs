using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


/// <summary>
/// Pinch zoom on pictureTransform, active only while the pointer is over this object.
/// </summary>
public class ScrollRectZoom : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ScrollRect rect;

    bool isInside;

    public Transform pictureTransform;
    float MaxZoom = 10f;
    float MinZoom = .1f;

    float zoom = 1f;

    void Start()
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Mouse enter");
        isInside = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Debug.Log("Mouse exit");
        isInside = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInside)
            return;

        // Scrolling is off during a two-finger touch so the pinch does not also pan. Any other
        // touch count turns it back on.
        if (Input.touchCount == 2)
        {
            // Store both touches.
            rect.enabled = false;
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;

            // Each pixel of change in finger distance changes the scale by 0.005. For example,
            // fingers spreading 40 px adds 0.2. The result stays within 0.1 to 10.
            zoom += 0.005f * deltaMagnitudeDiff;
            zoom = Mathf.Clamp(zoom, MinZoom, MaxZoom);

            pictureTransform.localScale = new Vector3(zoom, zoom, 1);
        }
        else
            rect.enabled = true;

    }
}
