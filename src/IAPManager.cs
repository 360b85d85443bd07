using UnityEngine;

/// <summary>
/// Buys the profile upgrade through the store. Only a paid answer unlocks it
/// (NewProfileScreen.OnUpgradePurchased); any other answer leaves the profile as it is.
/// </summary>
public class IAPManager : MonoBehaviour
{
    public static IAPManager Instance;

    const string UpgradeProductId = "upgrade_profile";

    void Awake()
    {
        Instance = this;
    }

    public void BuyUpgradeProfile()
    {
        Store.Purchase(UpgradeProductId, OnUpgradePurchase);
    }

    void OnUpgradePurchase(bool paid)
    {
        if (paid)
        {
            NewProfileScreen.Instance.OnUpgradePurchased();
        }
        else
        {
            ScreenManager.Instance.ShowPopup("De aankoop is niet gelukt.", AllString.POPUPTITLE);
        }
    }
}
