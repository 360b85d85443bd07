/*
 * Colors a dropdown item's label by its toggle's state, once at Start; later toggle changes don't
 * recolor it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DropDownItemSelect : MonoBehaviour
{
    public Color OffColor;
    public Color OnColor;
    // Start is called before the first frame update
    void Start()
    {
        if (gameObject.GetComponent<Toggle>().isOn)
        {
            // The label is taken as the third child, so an item with fewer children throws here.
            gameObject.transform.GetChild(2).gameObject.GetComponent<Text>().color = OnColor;
        }
        else
        {
            gameObject.transform.GetChild(2).gameObject.GetComponent<Text>().color = OffColor;
        }
    }
}
