/*
 * After counting a passed level, shows a rewarded Unity video past level 6 and only while the
 * saved ShowForcedAd flag is 1, and keeps the flag until a video is watched to the end. When the
 * rewarded video is not ready it falls back to the skippable video and then to the AdMob
 * interstitial, using the same chain and try counter as AdEnabler.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class AdEnablerForced : MonoBehaviour
{
    private int interstitialTry = 0;

    void OnEnable()
    {
        if (LevelPrefs.Paid == true)
        {
            return;
        }

        if (LevelPrefs.bannView != null)
        {
            LevelPrefs.bannView.Show();
        }


        // This is the level number that CurrentLevel displays; with prevSceneCount 1, build index
        // 8 gives 7, which passes the > 6 check.
        int passedLevels = SceneManager.GetActiveScene().buildIndex - CurrentLevel.prevSceneCount;

        LevelPrefs.LevelPassed();
        if (LevelPrefs.ShowAd == true)
        {
            if (passedLevels > 6)
            {
                if (PlayerPrefs.GetInt("ShowForcedAd") == 1)
                {
                    ShowRewardedAd();
                }

                LevelPrefs.ShowAd = false;
            }
            else
            {
                // Early levels clear the saved flag and leave ShowAd set.
                PlayerPrefs.SetInt("ShowForcedAd", 0);
            }

        }

        PlayerPrefs.SetInt("LevelPlayed", LevelPrefs.levelPlayed);
    }

    void ShowInterstitialAd()
    {
        interstitialTry = 0;
        InvokeRepeating("ShowInterstitialRepeat", 0, 0.02f);
    }

    void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            Analytics.CustomEvent("Ad_Unity_Rewarded");

            LevelPrefs.levelPlayed = 0;
        } else
        {
            Invoke("ShowSkippableAd", 0.02f);
        }
    }

    void ShowSkippableAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
            Analytics.CustomEvent("Ad_Unity_Skippable");
        }
        else if (interstitialTry == 0)
        {
            Invoke("ShowInterstitialAd", 0.02f);
        }
    }

    void ShowInterstitialRepeat()
    {
        interstitialTry++;

        if (AdManager.interstitial.IsLoaded())
        {
            AdManager.interstitial.Show();
            CancelInvoke("ShowInterstitialRepeat");

            Analytics.CustomEvent("Ad_Admob_Interstitial");
        }

        else if (interstitialTry > 5)
        {
            CancelInvoke("ShowInterstitialRepeat");
            Invoke("ShowSkippableAd", 0.02f);
        }
    }

    /// <summary>
    /// Only a finished view clears ShowForcedAd; a skipped or failed one leaves it at 1, so the
    /// rewarded video is tried again on a later level.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished) {
            PlayerPrefs.SetInt("ShowForcedAd", 0);
        }
    }
}
