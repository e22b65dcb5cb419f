// Stand-in for the ConsoliAds ad SDK: no real ads. It keeps the state the game asks about (consent,
// one loaded rewarded video, ads hidden), raises the SDK's events and prints what would show.
using System;
using UnityEngine;

public class ConsoliAds : MonoBehaviour
{
    public static ConsoliAds Instance;
    public static event Action onConsoliAdsInitializationSuccess, onRewardedVideoAdShownEvent, onRewardedVideoAdCompletedEvent;

    // Settings, as the SDK's inspector holds them.
    public string rateUsURL, supportEmail, moreFunURL;
    public bool userConsent;
    bool adsHidden, rewardedLoaded;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static bool isonConsoliAdsInitializationSuccessNull() => onConsoliAdsInitializationSuccess == null;

    public void initialize(bool userConsent)
    {
        this.userConsent = userConsent;
        Debug.Log("[ads] initialized, user consent " + userConsent);
        onConsoliAdsInitializationSuccess?.Invoke();
    }

    public void LoadRewarded(int sceneIndex)
    {
        rewardedLoaded = true;
        Debug.Log("[ads] rewarded video loaded");
    }

    public bool IsRewardedVideoAvailable(int sceneIndex) => rewardedLoaded;

    public void ShowRewardedVideo(int sceneIndex)
    {
        if (!rewardedLoaded) return;
        rewardedLoaded = false;
        Debug.Log("[ads] rewarded video shown");
        onRewardedVideoAdShownEvent?.Invoke();
        onRewardedVideoAdCompletedEvent?.Invoke();
    }

    public void ShowInterstitial(int sceneIndex) => Debug.Log("[ads] interstitial at placement " + sceneIndex);
    public void ShowBanner(int sceneIndex) => Debug.Log("[ads] banner at placement " + sceneIndex);
    public void HideBanner() => Debug.Log("[ads] banner hidden");
    public void hideAllAds() => adsHidden = true;
    public bool isHideAd() => adsHidden;
    public string RateUsURL() => rateUsURL;
    public string SupportEmail() => supportEmail;
    public string MoreFunURL() => moreFunURL;
}
