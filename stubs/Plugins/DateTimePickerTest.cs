// Stand-in for the device's date picker (AndroidGoodiesExamples.DateTimePickerTest): there is no
// picker here, the request is only logged.
using UnityEngine;

namespace AndroidGoodiesExamples
{
    public class DateTimePickerTest : MonoBehaviour
    {
        public void OnPickDateClick()
        {
            Debug.Log("DateTimePickerTest: date picker asked for (no picker in this stand-in)");
        }
    }
}
