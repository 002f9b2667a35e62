/*
 * After a level, shows the banner to non-paying players, counts the level as passed and, when the
 * ad flag is set, shows one full-screen ad. That ad is either Unity's skippable video or the AdMob
 * interstitial held by AdManager, and each falls back to the other.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class AdEnabler : MonoBehaviour {
	private int interstitialTry = 0;

	void OnEnable() {

		if(LevelPrefs.Paid == true) {
			return;
		}

		if(LevelPrefs.bannView != null) {
			LevelPrefs.bannView.Show();
		}
			

		LevelPrefs.LevelPassed();

		if(LevelPrefs.ShowAd == true) {

			// Range on ints excludes 3, so 0 (skippable first) comes up one time in three and 1 or
			// 2 (interstitial first) two times in three.
			int interstitialOrSkippable = Random.Range(0, 3);

			if(interstitialOrSkippable == 0) {
				ShowSkippableUnityAd();
			} else {
				ShowInterstitialAd();
			}

			LevelPrefs.ShowAd = false;
		}

	}

	void ShowInterstitialAd() {
		interstitialTry = 0;
		InvokeRepeating("ShowInterstitialRepeat", 0, 0.02f);
	}

	void ShowSkippableUnityAd() {
		if (Advertisement.IsReady()) {
			Advertisement.Show();
			Analytics.CustomEvent("Ad_Unity_Skippable");
		} else if (interstitialTry == 0) {
			Invoke("ShowInterstitialAd", 0.02f);
		}
	}

	void ShowInterstitialRepeat() {
		interstitialTry++;

		if(AdManager.interstitial.IsLoaded()) {
			AdManager.interstitial.Show();
			CancelInvoke("ShowInterstitialRepeat");

			Analytics.CustomEvent("Ad_Admob_Interstitial");
		} 

		else if(interstitialTry > 5) {
			CancelInvoke("ShowInterstitialRepeat");
			Invoke("ShowSkippableUnityAd", 0.02f);
		}
	}
}
