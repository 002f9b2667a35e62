using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The player's saved progress and settings. Loaded from PlayerPrefs on first use; level slots follow
/// LevelCodes (list position to save slot).
/// </summary>
public static class LevelPrefs
{
    private const int levelCount = 200;
    public const int noTime = 1000000;
    private const int freeHints = 3;

    public static bool Paid;
    public static BannerView bannView;

    // An ad is due every "rate" levels.
    public static bool ShowAd;
    public static int levelPlayed;
    public static int rate = 3;

    public static bool OneFingerEnabled;
    public static bool Shown;
    public static bool darkMode;
    public static SystemLanguage language;
    public static int hintLeft;

    /// <summary>
    /// 255 locked, 0 open and unfinished, 1-3 stars.
    /// </summary>
    public static int[] LevelStatus = new int[levelCount];
    /// <summary>
    /// Best time in seconds; noTime when there is none.
    /// </summary>
    public static float[] LevelElapsedTime = new float[levelCount];
    public static int[] LevelCodes = new int[levelCount];

    // Same order as LanguageSelect.Language: 0-tr, 1-en, 2-es, 3-de, 4-fr, 5-pt, 6-zh, 7-ja, 8-ko, 9-ru
    private static readonly SystemLanguage[] languages = { SystemLanguage.Turkish, SystemLanguage.English, SystemLanguage.Spanish, SystemLanguage.German, SystemLanguage.French, SystemLanguage.Portuguese, SystemLanguage.Chinese, SystemLanguage.Japanese, SystemLanguage.Korean, SystemLanguage.Russian };

    static LevelPrefs()
    {
        Load();
    }

    public static void Load()
    {
        Paid = PlayerPrefs.GetInt("Paid") == 1;
        levelPlayed = PlayerPrefs.GetInt("LevelPlayed");
        ShowAd = false;
        OneFingerEnabled = PlayerPrefs.GetInt("OneFinger") == 1;
        Shown = PlayerPrefs.GetInt("TutorialShown") == 1;
        darkMode = PlayerPrefs.GetInt("Dark") == 1;
        int savedLanguage = PlayerPrefs.GetInt("Language", -1);
        language = savedLanguage >= 0 && savedLanguage < languages.Length ? languages[savedLanguage] : Application.systemLanguage;
        CheckHint();

        for (int i = 0; i < levelCount; i++)
        {
            LevelCodes[i] = i;
            LevelStatus[i] = PlayerPrefs.GetInt("Level" + i, i == 0 ? 0 : 255);
            LevelElapsedTime[i] = PlayerPrefs.GetFloat("Time" + i, noTime);
        }

        bannView = null;
        if (!Paid)
        {
            bannView = new BannerView("ADMOB_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
            bannView.LoadAd(new AdRequest.Builder().Build());
        }
    }

    public static void LevelPassed()
    {
        levelPlayed++;
        if (levelPlayed >= rate)
        {
            ShowAd = true;
            levelPlayed = 0;
            PlayerPrefs.SetInt("ShowForcedAd", 1);
        }
        PlayerPrefs.SetInt("LevelPlayed", levelPlayed);
    }

    /// <summary>
    /// Keeps the best stars and time of a finished level and opens the next one.
    /// </summary>
    public static void LevelFinished(int slot, int stars, float time)
    {
        if (LevelStatus[slot] > 3 || stars > LevelStatus[slot])
        {
            LevelStatus[slot] = stars;
            PlayerPrefs.SetInt("Level" + slot, stars);
        }
        if (time < LevelElapsedTime[slot])
        {
            LevelElapsedTime[slot] = time;
            PlayerPrefs.SetFloat("Time" + slot, time);
        }
        if (slot + 1 < levelCount && LevelStatus[slot + 1] == 255)
        {
            LevelStatus[slot + 1] = 0;
            PlayerPrefs.SetInt("Level" + (slot + 1), 0);
        }
    }

    public static void OneFingerEnable()
    {
        OneFingerEnabled = true;
        PlayerPrefs.SetInt("OneFinger", 1);
    }

    public static void TwoFingerEnable()
    {
        OneFingerEnabled = false;
        PlayerPrefs.SetInt("OneFinger", 0);
    }

    public static void TutorialShown()
    {
        Shown = true;
        PlayerPrefs.SetInt("TutorialShown", 1);
    }

    public static void CheckHint()
    {
        hintLeft = PlayerPrefs.GetInt("HintLeft", freeHints);
    }
}
