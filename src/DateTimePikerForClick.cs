/*
 * A click handler that forwards to the DateTimePickerTest on the same object; the int argument is
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DateTimePikerForClick : MonoBehaviour
{
    public void onDateTimeClick(int callBack)
    {
        Debug.Log("click");
        gameObject.GetComponent<AndroidGoodiesExamples.DateTimePickerTest>().OnPickDateClick();
    }
}
