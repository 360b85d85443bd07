/*
 * Toggles a 2x zoom of the board layout on double tap or double click, tweening scale and position
 * with LeanTween over 0.25 seconds. setIntialPos has to be called first, since zooming out and
 * ZoomOutOnDisableGameScreen both move the layout back to initialPos.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameView : MonoBehaviour, IPointerClickHandler
{
    public bool zoomed;
    public GameObject layout;
    public ScrollRect scrollRect;

    public Vector3 initialPos;

    private float duration = 0.25f;

    public static GameView Instance;

    void Awake()
    {
        Instance = this;
    }

    public void setIntialPos()
    {
        initialPos = layout.transform.position;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.clickCount > 1 || IsDoubleTap())
        {
            zoomed = !zoomed;
            // Clears scroll momentum so the ScrollRect does not keep moving the layout while the
            // tween runs.
            scrollRect.velocity = Vector2.zero;

            var tapPoint = (Vector3)eventData.position;

            if (zoomed)
            {
                LeanTween.scale(layout, new Vector2(2f, 2f), duration);
                // Keeps the tapped point under the finger: with layout at (0,0) and tap at
                // (100,0), doubling the scale moves the layout to (-100,0).
                LeanTween.move(layout, tapPoint + (layout.transform.position - tapPoint) * 2f, duration);
            }
            else
            {
                LeanTween.scale(layout, new Vector2(1f, 1f), duration);
                LeanTween.move(layout, initialPos, duration);
            }
        }
    }

    /// <summary>
    /// True when any current touch reports a tap count of 2.
    /// </summary>
    bool IsDoubleTap()
    {
        for (var i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).tapCount == 2)
            {
                return true;
            }
        }
        return false;
    }

    public void ZoomOutOnDisableGameScreen()
    {
        if (zoomed)
        {
            // Inside this branch the toggle always yields false.
            zoomed = !zoomed;

            LeanTween.scale(layout, new Vector2(1f, 1f), duration);
            LeanTween.move(layout, initialPos, duration);
        }
    }

}
