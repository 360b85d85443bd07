/*
 * Copies this button's image colour to the profile theme image and the game background, each only
 * when that singleton exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class ColorButton : MonoBehaviour {


    public void OnChangeColor()
    {
        Color32 backgroundColor = this.GetComponent<Image>().color;
        if (NewProfileScreen.Instance != null)
        {
            NewProfileScreen.Instance.ThemeImage.color = backgroundColor;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.bg.color = backgroundColor;
        }

    }
	
}
