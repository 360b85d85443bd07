/*
 * Upgrade popup that exposes a buy button and opens a general-terms web page in the browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeIAPPopup : MonoBehaviour {

    public static UpgradeIAPPopup Instance;

    public Button Buybtn;

    void Awake()
    {
        Instance = this;
    }

    public void OnGeneralTermsClick()
    {
        Application.OpenURL("http://terms.example/index.php?option=com_content&view=article&id=10");
    }


}
