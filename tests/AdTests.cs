/*
 * Checks the ad, remove-ads and rate-us flows by reading the engine log, which records each ad
 * shown, each analytics event and each opened URL. Most tests start a level and set
 * LevelPrefs.levelPlayed one below LevelPrefs.rate so that the next finish is due an ad. They then
 * seed Random to pick the ad service, call NextLevel.Finish and run frames before checking the
 * log, PlayerPrefs and LevelPrefs. Switches such as Advertisement.NoFill,
 * Advertisement.ViewerSkips and AdMobStandIn.NoFill force the fallback paths, and each stays set
 * for the rest of its test.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class AdTests : GameTest
{
    /// <summary>
    /// unityAd picks a seed so that the next Range(0, 3) is zero when true, which the tests below
    /// pair with the Unity service being chosen.
    /// </summary>
    static void FinishWithAdDue(bool unityAd)
    {
        LevelPrefs.levelPlayed = LevelPrefs.rate - 1;
        NextRangeIsZero(unityAd);
        Get<NextLevel>("Canvas").Finish();
    }

    /// <summary>
    /// A prefix match, so Shown("") is true if any ad at all was shown and is used to assert that
    /// none was.
    /// </summary>
    static bool Shown(string ad) => EngineHost.Log.Any(l => l.StartsWith("ad shown: " + ad));

    /// <summary>Level 6 or 7 (build index 7 or 8) whose finish panel holds AdEnablerForced.</summary>
    static void ForcedAdLevel(int buildIndex)
    {
        // Replaces the builder for that build index so the Finish panel runs AdEnablerForced
        // instead of its usual AdEnabler, with the rate-level ad also due.
        EngineHost.Scenes[buildIndex] = () =>
        {
            Scenes.Level();
            var finish = GameObject.Find("Canvas").transform.Find("Finish").gameObject;
            finish.GetComponent<AdEnabler>().enabled = false;
            finish.AddComponent<AdEnablerForced>();
        };
        StartLevel(buildIndex);
        LevelPrefs.levelPlayed = LevelPrefs.rate - 1;
        Get<NextLevel>("Canvas").Finish();
        Run(0.2f);
    }

    [Fact]
    public void AdManagerLoadsAds_AndAnAdShowsEveryRateLevels()
    {
        StartLevel();
        Assert.True(Advertisement.isInitialized);
        Assert.True(AdManager.interstitial.IsLoaded());
        Assert.True(AdManager.rewardBasedVideo.IsLoaded());
        Assert.False(LevelPrefs.bannView.shown);

        FinishWithAdDue(unityAd: false);
        Run(0.1f);
        Assert.True(Shown("AdMob interstitial"));
        Assert.Contains("analytics event: Ad_Admob_Interstitial", EngineHost.Log);
        Assert.False(LevelPrefs.ShowAd);
        Assert.True(LevelPrefs.bannView.shown);
        Assert.Equal(0, LevelPrefs.levelPlayed);

        // The first ad reset levelPlayed to 0, so this second showing of the Finish panel raises
        // it to 1 and shows no ad, even with the Unity seed.
        EngineHost.Log.Clear();
        Find("Finish").SetActive(false);
        NextRangeIsZero(true);
        Find("Canvas").transform.Find("Finish").gameObject.SetActive(true);
        Run(0.2f);
        Assert.Empty(EngineHost.Log);
        Assert.Equal(1, LevelPrefs.levelPlayed);
    }

    [Fact]
    public void LevelEndAds_FallBackToTheOtherService()
    {
        StartLevel();
        FinishWithAdDue(unityAd: true);
        Assert.True(Shown("Unity video"));
        Assert.Contains("analytics event: Ad_Unity_Skippable", EngineHost.Log);

        // With Unity out of fill, the level-end ad falls back to exactly one AdMob interstitial.
        Advertisement.NoFill = true;
        StartLevel();
        FinishWithAdDue(unityAd: true);
        Run(0.1f);
        Assert.Equal(1, EngineHost.Log.Count(l => l.StartsWith("ad shown: AdMob interstitial")));

        Advertisement.NoFill = false;
        AdMobStandIn.NoFill = true;
        StartLevel();
        EngineHost.Log.Clear();
        FinishWithAdDue(unityAd: false);
        Run(0.1f);
        // With AdMob out of fill, the Unity fallback appears only after a further 0.1 seconds, not
        // in the first run.
        Assert.False(Shown("Unity"));
        Run(0.1f);
        Assert.True(Shown("Unity video"));
        Assert.False(Shown("AdMob"));
    }

    [Fact]
    public void ForcedRewardedAd_FromLevelSeven_ClearsItsFlagOnlyWhenWatched()
    {
        // Build index 7 shows nothing and leaves the flag at 0, while build index 8 shows a
        // rewarded video.
        ForcedAdLevel(7);
        Assert.Equal(0, PlayerPrefs.GetInt("ShowForcedAd"));
        Assert.False(Shown(""));

        ForcedAdLevel(8);
        Assert.True(Shown("Unity rewardedVideo"));
        Assert.Contains("analytics event: Ad_Unity_Rewarded", EngineHost.Log);
        Assert.Equal(0, PlayerPrefs.GetInt("ShowForcedAd"));

        // A skipped video leaves ShowForcedAd at 1, so the flag clears only when the video is
        // watched to the end.
        Advertisement.ViewerSkips = true;
        ForcedAdLevel(8);
        Assert.Equal(1, PlayerPrefs.GetInt("ShowForcedAd"));

        Advertisement.NoFill = true;
        EngineHost.Log.Clear();
        ForcedAdLevel(8);
        Assert.True(Shown("AdMob interstitial"));
        Assert.False(Shown("Unity"));
    }

    [Fact]
    public void RemoveAds_HidesTheBannerAndEveryAdFromThenOn()
    {
        Load(0);
        Run(0.1f);
        var banner = LevelPrefs.bannView;
        Get<IAP_Buy>("RemoveAds").RemoveAds();
        Assert.True(LevelPrefs.Paid);
        Assert.Equal(1, PlayerPrefs.GetInt("Paid"));
        Assert.False(banner.shown);
        Assert.True(banner.destroyed);
        Assert.Null(Find("RemoveAds"));

        // Mimics a new process: the engine and LevelPrefs start over but PlayerPrefs keep "Paid",
        // so no banner is made and ads never initialize.
        EngineHost.Reset();
        Scenes.Register();
        LevelPrefs.Load();
        Assert.Null(LevelPrefs.bannView);
        Load(0);
        Run(0.1f);
        Assert.Null(Find("RemoveAds"));
        StartLevel();
        Assert.False(Advertisement.isInitialized);
        FinishWithAdDue(unityAd: true);
        Run(0.2f);
        Assert.False(Shown(""));
    }

    [Fact]
    public void RateUs_OpensTheStorePage_AndARatedPlayerNeverSeesItAgain()
    {
        StartLevel();
        Get<NextLevel>("Canvas").Finish();
        EngineHost.Frame();
        var rate = Find("RateUs");
        var box = rate.transform.parent;
        rate.GetComponent<RateUs>().Rate();
        Assert.Contains(EngineHost.Log, l => l.StartsWith("url opened: market://details?id="));
        Assert.Equal(1, PlayerPrefs.GetInt("Rate"));
        Assert.False(rate.activeSelf);
        Assert.Equal(box, Find("Stars").transform.parent);

        StartLevel();
        Get<NextLevel>("Canvas").Finish();
        EngineHost.Frame();
        Assert.Null(Find("RateUs"));

        // Clearing "Rate" brings the prompt back, and Later hides it without opening the store
        // page.
        PlayerPrefs.SetInt("Rate", 0);
        EngineHost.Log.Clear();
        StartLevel();
        Get<NextLevel>("Canvas").Finish();
        EngineHost.Frame();
        Find("RateUs").GetComponent<RateUs>().Later();
        Assert.Null(Find("RateUs"));
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("url opened"));
    }
}
