/*
 * Loads the menu scene (index 0) and drives its Menu component, buttons, dropdown, toggles and
 * Escape key, checking scene changes, saved PlayerPrefs keys and colours. Several tests reload the
 * scene, some after LevelPrefs.Load or SoundStartsOn, to show that a saved choice is applied at
 * the next start.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static Menu Menu => Get<Menu>("Menu");

    [Fact]
    public void MenuStart_IgnoresEarlyTap_ThenZoomsIntoLevelOne()
    {
        Load(0);
        // A tap 0.2 s after loading is ignored: half a second later neither the scene nor the game
        // sound has changed. A later tap starts the sound and the zoom.
        Run(0.2f);
        Click("Tap");
        Run(0.5f);
        Assert.Equal(0, ActiveScene);
        Assert.False(Get<AudioSource>("GameSound").isPlaying);

        Click("Tap");
        Assert.True(Get<AudioSource>("GameSound").isPlaying);
        Run(0.2f);
        // During the zoom the orthographic size lies between 0.2 and 4.9, and then the first
        // level, scene 2, loads.
        Assert.InRange(Camera.main.orthographicSize, 0.2f, 4.9f);
        Assert.True(RunUntil(() => ActiveScene != 0));
        Assert.Equal(2, ActiveScene);
    }

    [Fact]
    public void MenuStart_WithLevelTwoOpen_LoadsTheLevelList()
    {
        // Slot 1 at status 0 means level two is open, so the tap leads to the level list, scene 1.
        LevelPrefs.LevelStatus[1] = 0;
        Load(0);
        Run(0.5f);
        Click("Tap");
        Assert.True(RunUntil(() => ActiveScene != 0));
        Assert.Equal(1, ActiveScene);
    }

    [Fact]
    public void SoundAndMusic_AreSavedAndAppliedAtTheNextStart()
    {
        Load(0);
        Run(0.2f);
        Menu.SoundOnOff();
        Menu.MusicOnOff();
        Assert.False(Sound.IsOn());
        // Turning sound off saves "Sound" as -1, and turning music off mutes the Music source.
        Assert.Equal(-1, PlayerPrefs.GetInt("Sound"));
        Assert.True(Get<AudioSource>("Music").mute);

        // A new start: the choice starts on and LoadSettings applies the saved one.
        SoundStartsOn();
        Load(0);
        Run(0.2f);
        Assert.False(Sound.IsOn());
        Assert.True(Get<AudioSource>("Music").mute);
        // Both buttons are tinted grey (100) when off and white (255) when on, each with alpha
        // 180.
        AssertColor(new Color32(100, 100, 100, 180), Get<Image>("SoundButton").color);
        AssertColor(new Color32(100, 100, 100, 180), Get<Image>("MusicButton").color);

        Menu.SoundOnOff();
        Menu.MusicOnOff();
        Assert.True(Sound.IsOn());
        Assert.False(Get<AudioSource>("Music").mute);
        AssertColor(new Color32(255, 255, 255, 180), Get<Image>("SoundButton").color);
        AssertColor(new Color32(255, 255, 255, 180), Get<Image>("MusicButton").color);
    }

    [Fact]
    public void LightDarkSwitch_IsSavedAndColoursTheScene()
    {
        Load(0);
        Run(0.2f);
        Assert.True(Find("TryMe").activeSelf);

        // The button argument may be null. Switching saves "Dark" as 1, and within 0.1 s the
        // background and title take the dark colours.
        Menu.SwitchColorButton(null);
        Assert.Equal(1, PlayerPrefs.GetInt("Dark"));
        Run(0.1f);
        AssertColor(new Color32(40, 40, 46, 255), Camera.main.backgroundColor);
        AssertColor(new Color32(237, 237, 237, 255), Get<Text>("Title").color);

        Menu.SwitchColorButton(null);
        Assert.Equal(0, PlayerPrefs.GetInt("Dark"));
        Run(0.15f);
        // After switching back, the background is still changing at 0.15 s and changes again over
        // the next 0.1 s, while TapInfo already has its colour.
        var pulse = Camera.main.backgroundColor;
        Assert.NotEqual(((Color)new Color32(237, 237, 237, 255)).ToString(), pulse.ToString());
        AssertColor(new Color32(56, 56, 56, 255), Get<Text>("TapInfo").color);
        Run(0.1f);
        Assert.NotEqual(pulse, Camera.main.backgroundColor);
    }

    [Fact]
    public void DarkMode_AtTheNextStart_ColoursLocalizedTextsAndHidesTheFingerMask()
    {
        PlayerPrefs.SetInt("Dark", 1);
        LevelPrefs.Load();
        Load(0);
        // These texts are added after Load but before Run. The plain one takes the dark-mode text
        // colour, and the one with disableColorSwitch keeps white.
        var plain = new GameObject("Plain").AddComponent<Text>();
        plain.gameObject.AddComponent<Localization>();
        var keep = new GameObject("Keep").AddComponent<Text>();
        Scenes.Set(keep.gameObject.AddComponent<Localization>(), "disableColorSwitch", true);
        Run(0.2f);
        Assert.False(((GameObject)Field(Menu, "tryMe")).activeSelf);
        AssertColor(new Color32(40, 40, 46, 255), Camera.main.backgroundColor);
        AssertColor(new Color32(237, 237, 237, 255), plain.color);
        Assert.False(Get<Image>("FingerMask").enabled);
        Assert.Equal(Color.white, keep.color);
    }

    [Fact]
    public void Panels_OpenAndClose_EscapeClosesOrQuits_LinksOpen()
    {
        Load(0);
        Run(0.5f);
        var settings = Get<Animation>("SettingsPanel");
        var circle = Get<Animator>("Circle");
        Menu.Settings(settings);
        Assert.True(settings.IsPlaying("SettingsOpen"));
        // A tap while Settings is open closes the panel and fires "goSmall" then "goBig" on the
        // circle. It does not start the game: the scene is still 0 a second later.
        Click("Tap");
        Assert.True(settings.IsPlaying("SettingsClose"));
        Assert.Equal(new[] { "goSmall", "goBig" }, circle.triggers);
        Run(1);
        Assert.Equal(0, ActiveScene);

        var info = Get<Animation>("InfoPanel");
        Menu.Info(info);
        Assert.True(info.IsPlaying("InfoOpen"));
        Menu.Info(info);
        Assert.True(info.IsPlaying("InfoClose"));
        // Opening Info while Settings is open closes Settings.
        Menu.Settings(settings);
        Menu.Info(info);
        Assert.True(settings.IsPlaying("SettingsClose"));

        Menu.Settings(settings);
        // The first Escape closes the open panel, ending with "goBig". The second, with nothing
        // open, quits.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Equal("goBig", circle.triggers[circle.triggers.Count - 1]);
        Assert.DoesNotContain("application quit", EngineHost.Log);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Contains("application quit", EngineHost.Log);

        Menu.OpenLink("https://example.org/privacy");
        Assert.Contains("url opened: https://example.org/privacy", EngineHost.Log);
    }

    [Fact]
    public void Language_IsSavedAndShownByEveryText_AndHoldsAtTheNextStart()
    {
        Load(0);
        Run(0.5f);
        Assert.Equal("Slingshot", Get<Text>("Title").text);
        // Setting the dropdown's value runs its change handler. Index 2 is Spanish, saved under
        // "Language", and the texts change within 0.05 s.
        Get<Dropdown>("Language").value = 2;
        Assert.Equal(SystemLanguage.Spanish, LevelPrefs.language);
        Assert.Equal(2, PlayerPrefs.GetInt("Language"));
        Run(0.05f);
        Assert.Equal("Tirachinas", Get<Text>("Title").text);
        Assert.Equal("Toca para empezar", Get<Text>("TapInfo").text);

        LevelPrefs.Load();
        Load(0);
        Run(0.2f);
        Assert.Equal(2, Get<Dropdown>("Language").value);
        Assert.Equal("Tirachinas", Get<Text>("Title").text);
    }

    [Fact]
    public void Language_FallsBackForLanguagesWithoutTheirOwnText()
    {
        Load(0);
        Run(0.2f);
        var select = Get<LanguageSelect>("Language");
        // Each pair is (dropdown index, expected title). Index 42 lies outside the list and gets
        // the default "Slingshot".
        var expected = new[] { (0, "Başlık"), (3, "Schleuder"), (8, "Ko"), (42, "Slingshot") };
        foreach (var (index, text) in expected)
        {
            select.Language(index);
            Run(0.05f);
            Assert.Equal(text, Get<Text>("Title").text);
        }
        // Catalan borrows the Spanish title, Dutch the same title as index 3, and Unknown the
        // default.
        foreach (var (language, text) in new[] { (SystemLanguage.Catalan, "Tirachinas"), (SystemLanguage.Dutch, "Schleuder"), (SystemLanguage.Unknown, "Slingshot") })
        {
            LevelPrefs.language = language;
            var canvas = Find("Canvas");
            // Toggling the canvas off and on makes its texts refresh for the language set directly
            // in LevelPrefs.
            canvas.SetActive(false);
            canvas.SetActive(true);
            Run(0.05f);
            Assert.Equal(text, Get<Text>("Title").text);
        }
    }
}
