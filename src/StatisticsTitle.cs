/*
 * Sets the title once at Start to the statistics title followed by the user's first name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StatisticsTitle : MonoBehaviour
{
    public Text title;

    // Use this for initialization
    void Start()
    {
        title.text = AllString.STAT_TITLE + GameDataManager.Instance.strFirstName;
    }
}
