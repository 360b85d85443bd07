/*
 * Holds a dragging flag set true by OnBegindrag and false by OnEndDrag, for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollPull : MonoBehaviour
{
    public bool dragging;

    public void OnBegindrag()
    {
        dragging = true;
    }

    public void OnEndDrag()
    {
        dragging = false;
    }
}
