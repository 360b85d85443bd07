/*
 * Shows a rewarded video ad and reports its outcome through callbacks the caller supplies. Awake
 * initializes the ads service and publishes the instance. ShowAds stores the callbacks, then
 * ShowRewardedAd either plays the ad, whose result reaches HandleShowResult, or reports failure at
 * once when no ad is ready.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public delegate void AdsSuccessCallback();
    public delegate void AdsFailedCallback();

    private AdsSuccessCallback adsSuccessCallback;
    private AdsFailedCallback adsFailedCallback;

    /// <summary>
    /// Identifier given to Advertisement.Initialize in Awake.
    /// </summary>
    string gameId = "YOUR_UNITY_ADS_GAME_ID";

    void Awake()
    {
        Instance = this;
        Advertisement.Initialize(gameId);
    }

    /// <summary>
    /// Each call replaces the callbacks stored by the previous one, so only the latest caller hears
    /// a result; either callback may be null.
    /// </summary>
    public void ShowAds(AdsSuccessCallback _adsSuccessCallback = null, AdsFailedCallback _adsFailedCallback = null)
    {
        adsSuccessCallback = _adsSuccessCallback;
        this.adsFailedCallback = _adsFailedCallback;
        ShowRewardedAd();
    }

    void ShowRewardedAd()
    {
        // "rewardedVideo" is the placement both the readiness check and Show use.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions
            {
                resultCallback=HandleShowResult
            };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            if (adsFailedCallback != null)
            {
                adsFailedCallback();
            }
        }
    }

    /// <summary>
    /// Skipped and Failed both go to the failure callback, so the success callback runs only for
    /// Finished.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (adsSuccessCallback != null)
                {
                    adsSuccessCallback();
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (adsFailedCallback != null)
                {
                    adsFailedCallback();
                }
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                if (adsFailedCallback != null)
                {
                    adsFailedCallback();
                }
                break;
        }
    }
}
