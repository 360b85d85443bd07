/*
 * Shows a two-page tutorial by resetting to page 1 and sliding the panel in from the left over
 * 0.25 s. On disable it saves the IsViewTutorial preference from the don't-show toggle, but only
 * while the toggle's parent is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour
{
    public static TutorialPopup Instance;
    public GameObject Page1, Page2;

    public Toggle dontShowToggle;

	bool isFromMenu;

    void Awake()
    {
        Instance = this;
    }

    public void show(bool fromMenu)
    {
        // Hides the toggle's container, so an OnDisable after this call writes nothing.
        dontShowToggle.transform.parent.gameObject.SetActive(false);
        Page1.SetActive(true);
        Page2.SetActive(false);

        isFromMenu = fromMenu;
		gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-gameObject.GetComponent<RectTransform>().sizeDelta.x, gameObject.GetComponent<RectTransform>().anchoredPosition.y);
		LeanTween.move(gameObject.GetComponent<RectTransform>(), new Vector3(0, gameObject.GetComponent<RectTransform>().anchoredPosition.y), 0.25f).setOnComplete(OnShow);
    }

	void OnShow ()
	{
	}

    void OnDisable()
    {
        if (!dontShowToggle.transform.parent.gameObject.activeSelf)
            return;

        // An unchecked toggle stores "true" and a checked one stores "false".
        if (!dontShowToggle.isOn)
        {
            PlayerPrefs.SetString("IsViewTutorial", "true");
		}
        else
        {
            PlayerPrefs.SetString("IsViewTutorial", "false");
        }
    }
}
