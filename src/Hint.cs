/*
 * Drives a hint button that reveals a hidden in-level hint object. Start hides the active hint
 * object and the button itself. It then polls every 0.4 s, starting at 3 s, until a stored hint or
 * a rewarded video is available, with a 10 s fallback that shows the button anyway. ShowHint
 * either spends a stored hint to reveal the hint object or, with none left, plays a rewarded video
 * from Unity Ads or Google Mobile Ads. The reward sets exactly one hint. The static flags are
 * shared across instances and with other scripts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class Hint : MonoBehaviour
{

    public static float hintTime=0;

    Transform hint;
    Animation anim;
    Text hintLeftText;

    public static bool hintButtonIsShown;
    public static bool hintButtonIsHiddden;

    static bool showAutoHint;

    static bool handleCreated;
    bool admobRewardedSeen;


    void Start()
    {

        Transform canvasTr = GameObject.Find("Canvas").transform;

        // The circular hint is preferred when it exists and is active. Otherwise hint ends up
        // holding whatever the HintArrow lookup returned, which can be null or an inactive object.
        if((hint=canvasTr.FindChild("HintCircular"))!=null && hint.gameObject.activeSelf==true)
        {
            hint.gameObject.SetActive(false);
        }
        else if ((hint = canvasTr.FindChild("HintArrow")) != null && hint.gameObject.activeSelf == true)
        {
            hint.gameObject.SetActive(false);
        }

        // Without any hint object, no timers are started and the button never appears.
        if (hint!=null)
        {
            InvokeRepeating("ShowButton", 3 , 0.4f);
            Invoke("ShowButtonAnyway", 10);
        }

        showAutoHint = false;
        hintButtonIsShown = false;

        anim = GetComponent<Animation>();
        hintLeftText = transform.FindChild("areusure").GetComponent<Text>();

        gameObject.SetActive(false); 

        Invoke("CheckHint", 1f);

        // A rewarded video is requested only when none is loaded yet, so a preloaded ad is reused.
        if(AdManager.rewardBasedVideo==null || !AdManager.rewardBasedVideo.IsLoaded())
        {
            AdManager.RequestRewardBasedVideo();
        }

        // The handlers are static and guarded by the static handleCreated, so they are subscribed
        // on the first Start only and never point at a destroyed instance.
        if (!handleCreated)
        {
            AdManager.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            AdManager.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

            handleCreated = true;
        }

        admobRewardedSeen = false;
    }

    void CheckHint()
    {
        LevelPrefs.CheckHint();
        // CheckHint runs 1 s after Start, which gives LevelPrefs.CheckHint time to settle hintLeft
        // before the label is swapped for the ad prompt.
        if (LevelPrefs.hintLeft < 1)//ЕСЛИ КОЛ-ВО ПОДСКАЗОК == 0, то будем показывать рекламу, иначе текст с кол-вом подсказок
        {
            hintLeftText.gameObject.SetActive(false);
            transform.FindChild("watchadforhint").gameObject.SetActive(true);
        }
    }


    void ShowButton()
    {
        // Polling stops as soon as a hint or either rewarded video is ready. Until then, each tick
        // returns early and leaves the 10 s fallback pending.
        if (LevelPrefs.hintLeft > 0 || AdManager.rewardBasedVideo.IsLoaded() || Advertisement.IsReady("rewardedVideo"))
        {
            CancelInvoke("ShowButton");
        }
        else return;

        CancelInvoke("ShowButtonAnyway");

        // Polling and the fallback are already cancelled here, so a finished game never shows the
        // button.
        if (TargetScript.isGameFinished) return;

        gameObject.SetActive(true);

        Invoke("HideHalf", 2);
        Invoke("SetHintLeftText", 0.02f);

        hintButtonIsShown = true;
        hintButtonIsHiddden = false;

    }

    void ShowButtonAnyway()
    {
        CancelInvoke("ShowButton");

        // The fallback does nothing if the game is finished or polling already showed the button.
        if (TargetScript.isGameFinished || hintButtonIsShown) return;

        CancelInvoke("HideHalf");
        CancelInvoke("SetHintLeftText");

        gameObject.SetActive(true);

        Invoke("HideHalf", 2);
        Invoke("SetHintLeftText", 0.02f);

        hintButtonIsShown = true;
        hintButtonIsHiddden = false;

    }

    void SetHintLeftText()//ПРИ ПОЯВЛЕНИИ КНОПКИ ЗАДАЕТ ЕЕ ДАННЫЕ
    {
        hintLeftText.text += " " + LevelPrefs.hintLeft;
    }


    void HideHalf()
    {
        // This guard keeps the hide animation from queuing twice when the button is already
        // hidden.
        if (hintButtonIsHiddden) return;

        anim.Stop();
        anim.PlayQueued("HintButtonHide");//ВЫПОЛНИТЬ АНИМАЦИЮ СКРЫТИЯ КНОПКИ
        hintButtonIsHiddden = true; //ПОМЕТИТЬ КНОПКУ СКРЫТОЙ

    }

    public void ShowMenu()
    {
        CancelInvoke("HideHalf");

        anim.Stop();
        anim.Play("HintSureMenu");

        // Reopening the menu clears the hidden flag so a later HideHalf can run again.
        hintButtonIsHiddden = false;
    }



    public void ShowHint()
    {

        if (LevelPrefs.hintLeft < 1)//ЕСЛИ НЕТУ ПОДСКАЗОК, то пробуем показать рекламу
        {

            // Random.Range with ints returns 0, 1 or 2, so a ready Unity Ads video is chosen two
            // times in three. When rand is 0, the Google video is tried first, then Unity Ads, and
            // finally a fresh request with a retry after 2 s.
            int rand = Random.Range(0, 3);

            if (Advertisement.IsReady("rewardedVideo") && rand != 0)
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
            else if (AdManager.rewardBasedVideo != null && AdManager.rewardBasedVideo.IsLoaded())
            {
                admobRewardedSeen = true;

                AdManager.rewardBasedVideo.Show();
            }
            else if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                AdManager.RequestRewardBasedVideo();
                Invoke("AdMobRewardedTryAgain", 2);
            }

            // No hint is spent on this path; hintLeft changes only through the reward callbacks.
            return;
        }


        //ВКЛЮЧАЕМ ПОДСКАЗКУ
        CancelInvoke();

        // This point is reached only with at least one hint. The CancelInvoke just above stops
        // every pending timer on this component, including polling and HideHalf.
        LevelPrefs.hintLeft--;  //УМЕНЬШАЕМ КОЛ-ВО ПОДСКАЗОК    

        gameObject.SetActive(false);//СКРЫВАЕМ МЕНЮ КНОПКИ
        hint.gameObject.SetActive(true);  //ПОКАЗЫВАЕМ САМУ ПОДСКАЗКУ

        hintButtonIsShown = false; //ПОПЫТАТЬСЯ ПОКАЗАТЬ КНОПКУ ЗАСТАВКУ.TRY TO SHOW BUTTON HINT

        PlayerPrefs.SetInt("HintLeft", LevelPrefs.hintLeft);

        showAutoHint = false;

        Analytics.CustomEvent("Hint_Seen_Android");

        // Once a Google video has been shown, the next one is requested 0.4 s later so another is
        // ready.
        if (admobRewardedSeen)
        {
            Invoke("RequestAdmobRewarded", 0.4f);
            admobRewardedSeen = false;
        }
    }

    public void HideMenu()//РУЧНОЕ СКРЫТИЕ МЕНЮ КНОПКИ ЗАСТАВКИ
    {
        anim.Stop();
        anim.Play("HintSureMenuClose");

        hintButtonIsHiddden = true;        
    }

    void RequestAdmobRewarded()
    {
        AdManager.RequestRewardBasedVideo();
    }

    void AdMobRewardedTryAgain()
    {
        CancelInvoke("AdMobRewardedTryAgain");

        // This retry shows the Google video if the earlier request has loaded by now, otherwise it
        // tells the player to check the connection.
        if (AdManager.rewardBasedVideo.IsLoaded())
            AdManager.rewardBasedVideo.Show();
        else
        {
            new MobileNativeMessage("Try Again", "Check your internet connection, failed to load advertisement.");
        }
    }

    /// <summary>
    /// A finished Unity Ads video grants one hint and spends it at once through ShowHint.
    /// levelPlayed is decremented only while positive. Skipped and failed results grant nothing.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                LevelPrefs.hintLeft = 1;
                showAutoHint = true;

                ShowHint();

                if (LevelPrefs.levelPlayed > 0)
                {
                    LevelPrefs.levelPlayed--;
                }


                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    /// <summary>
    /// The Google reward only sets state. The hint is shown later, by OnApplicationPause. For
    /// example, with rate 5 and levelPlayed 4, levelPlayed becomes 3.
    /// </summary>
    static void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        LevelPrefs.hintLeft = 1;
        showAutoHint = true;

        //чтобы не показался злосчастный show interstitial
        if (LevelPrefs.levelPlayed >= LevelPrefs.rate - 1)
            LevelPrefs.levelPlayed = LevelPrefs.rate - 2;
    }

    private static void HandleRewardBasedVideoFailedToLoad(object sender, System.EventArgs args)
    {
        AdManager.RequestRewardBasedVideo();
    }


    /// <summary>
    /// Unity calls this on both pause and resume, so a pending reward is applied when the app
    /// regains focus.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (showAutoHint && LevelPrefs.hintLeft > 0)
        {
            ShowHint();
        }
    }


}
