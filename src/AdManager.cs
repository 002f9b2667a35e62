/*
 * Prepares ads at scene load for non-paying players: initializes Unity Ads once, loads the shared
 * AdMob interstitial again, loads a rewarded video only when none is ready, and hides the banner.
 * AdEnabler and AdEnablerForced read the static interstitial, so it must be set before they show
 * ads.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class AdManager : MonoBehaviour
{
    public static InterstitialAd interstitial;
    public static RewardBasedVideoAd rewardBasedVideo;

    void Awake()
    {
        if (LevelPrefs.Paid == true)
        {
            return;
        }

        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize("UNITY_ADS_GAME_ID");
        }

        RequestInterstitial();

        if (rewardBasedVideo == null || !rewardBasedVideo.IsLoaded())
        {
            RequestRewardBasedVideo();
        }

        if (LevelPrefs.bannView != null)
        {
            LevelPrefs.bannView.Hide();
        }
    }

    private void RequestInterstitial()
    {
        string interstitialAdId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";

        // The InterstitialAd object is created once and reused; each call only issues a new load
        // request.
        if (interstitial == null)
        {
            interstitial = new InterstitialAd(interstitialAdId);
        }

        AdRequest requestIn = new AdRequest.Builder().Build();
        interstitial.LoadAd(requestIn);
    }

    public static void RequestRewardBasedVideo()
    {
        string rewardBasedVideoId = "ADMOB_REWARDED_AD_UNIT_ID";

        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, rewardBasedVideoId);
    }
}
