/*
 * Drives the level scene's hint button and hint overlay through timed runs and ad outcomes, then
 * reads the results from the UI, LevelPrefs, PlayerPrefs and EngineHost.Log. The first test spends
 * a saved hint. The second has no hints left and gets one through a rewarded ad, with the network
 * chosen by NextRangeIsZero. The third has both ad networks report no fill.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class HintTests : GameTest
{
    /// <summary>
    /// Both objects are looked up again on each access through Transform.Find, which also returns
    /// inactive children, so the asserts can read them while they are hidden.
    /// </summary>
    static GameObject HintButton => Find("Canvas").transform.Find("Hint").gameObject;
    static GameObject LevelHint => Find("Canvas").transform.Find("HintCircular").gameObject;

    [Fact]
    public void HintButton_Shows_AndAHintIsUsedAndSaved()
    {
        Load(2);
        // Running 2.9 s and then 0.2 s more brackets the 3-second mark at which the button appears
        // when hints are left.
        Run(2.9f);
        Assert.False(HintButton.activeSelf);
        Assert.False(LevelHint.activeSelf);
        Run(0.2f);
        Assert.True(HintButton.activeSelf);
        // A fresh save starts with 3 hints. ShowHint below brings the count to 2, both in memory
        // and under the "HintLeft" key.
        Assert.Equal("Hints: 3", Get<Text>("areusure").text);
        var anim = HintButton.GetComponent<Animation>();
        Run(2);
        Assert.True(anim.IsPlaying("HintButtonHide"));
        HintButton.GetComponent<Hint>().ShowMenu();
        Assert.True(anim.IsPlaying("HintSureMenu"));
        HintButton.GetComponent<Hint>().HideMenu();
        Assert.True(anim.IsPlaying("HintSureMenuClose"));

        HintButton.GetComponent<Hint>().ShowHint();
        Assert.Equal(2, LevelPrefs.hintLeft);
        Assert.Equal(2, PlayerPrefs.GetInt("HintLeft"));
        Assert.False(HintButton.activeSelf);
        Assert.True(LevelHint.activeSelf);
        Assert.Contains("analytics event: Hint_Seen_Android", EngineHost.Log);
    }

    [Fact]
    public void WithNoHintLeft_ARewardedAdGivesOne()
    {
        PlayerPrefs.SetInt("HintLeft", 0);
        Load(2);
        Run(3.2f);
        Assert.True(HintButton.activeSelf);
        Assert.True(HintButton.transform.Find("watchadforhint").gameObject.activeSelf);
        Assert.False(HintButton.transform.Find("areusure").gameObject.activeSelf);

        // With no hints left, ShowHint plays an ad. false routes it to the Unity rewarded video
        // and true to AdMob. Either way the overlay shows and the count stays at 0.
        NextRangeIsZero(false);
        HintButton.GetComponent<Hint>().ShowHint();
        Assert.Contains(EngineHost.Log, l => l == "ad shown: Unity rewardedVideo");
        Assert.True(LevelHint.activeSelf);
        Assert.Equal(0, LevelPrefs.hintLeft);

        // The button and overlay are reset by hand so that the second ad path starts from the same
        // state as the first.
        LevelHint.SetActive(false);
        HintButton.SetActive(true);
        NextRangeIsZero(true);
        HintButton.GetComponent<Hint>().ShowHint();
        Assert.Contains(EngineHost.Log, l => l.StartsWith("ad shown: AdMob rewarded"));
        Assert.True(LevelHint.activeSelf);
        Assert.Equal(0, LevelPrefs.hintLeft);
    }

    [Fact]
    public void WithNoAdAtAll_TheButtonStillShowsAt10s_AndTheHintSaysTryAgain()
    {
        PlayerPrefs.SetInt("HintLeft", 0);
        Advertisement.NoFill = true;
        AdMobStandIn.NoFill = true;
        Load(2);
        // With no ad available, the button waits until the 10-second mark instead of 3.
        Run(9.9f);
        Assert.False(HintButton.activeSelf);
        Run(0.2f);
        Assert.True(HintButton.activeSelf);

        HintButton.GetComponent<Hint>().ShowHint();
        // The failure dialog follows the tap by about 2 s, between 1.9 and 2.1 s, and the overlay
        // stays hidden.
        Run(1.9f);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("native dialog"));
        Run(0.2f);
        Assert.Contains("native dialog: Try Again: Check your internet connection, failed to load advertisement.", EngineHost.Log);
        Assert.False(LevelHint.activeSelf);

        // Both NoFill flags are still set here, so the next level also holds its button back until
        // 10 s.
        Load(3);
        Run(10.1f);
        Assert.True(HintButton.activeSelf);
    }
}
