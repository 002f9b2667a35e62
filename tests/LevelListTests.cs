/*
 * Fills LevelPrefs with saved stars and times, loads the level list scene (index 1) and checks the
 * icons, totals, lock rules, scroll position and navigation. Save writes straight into the
 * in-memory arrays before Load, and Icon reads the icons that LevelSelectionScript built. Slot n
 * is labelled n + 1 and opens scene n + 2, so clicking slot 1 loads scene 3.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelListTests : GameTest
{
    static void Save(int slot, int status, float time = LevelPrefs.noTime)
    {
        LevelPrefs.LevelStatus[slot] = status;
        LevelPrefs.LevelElapsedTime[slot] = time;
    }

    static Transform Icon(int i) => LevelSelectionScript.levelIcons[i].transform;

    [Fact]
    public void LevelList_ShowsProgressAndTotals_ScrollsToTheFirstUnfinishedLevel_AndLoadsAClickedLevel()
    {
        // The stars saved here add up to 3 + 1 + 2 = 6, the starCount checked below.
        Save(0, 3, 12.5f);
        Save(1, 1, 20);
        Save(4, 2, 30);
        Load(1);

        Assert.True(Icon(0).GetChild(1).GetChild(2).gameObject.activeSelf);
        Assert.Equal("12.5s", Icon(0).GetChild(7).GetComponent<Text>().text);
        Assert.Equal("2", Icon(1).GetChild(0).GetComponent<Text>().text);
        Assert.True(Icon(1).GetChild(1).GetChild(1).gameObject.activeSelf);
        Assert.False(Icon(1).GetChild(1).GetChild(0).gameObject.activeSelf);
        // Slot 2 has nothing saved, so its time text is disabled.
        Assert.False(Icon(2).GetChild(7).GetComponent<Text>().enabled);
        Assert.Equal(6, LevelSelectionScript.starCount);
        Assert.Equal(494.5f + 307 + 387, LevelSelectionScript.point, 3);
        Assert.Equal(4, LevelSelectionScript.notOpenedLevelCount);

        // Slot 3 follows an unfinished level, slot 5 a cleared one; the secret levels stay locked.
        Assert.False(Icon(3).GetComponent<Button>().interactable);
        Assert.True(Icon(3).GetChild(2).gameObject.activeSelf);
        Assert.True(Icon(5).GetComponent<Button>().interactable);
        Assert.False(Icon(6).GetComponent<Button>().interactable);
        // The locked secret slot 6 is recorded as 255. The 500-star test shows slot 167 switching
        // to 0 once it opens.
        Assert.Equal(255, LevelPrefs.LevelStatus[6]);

        var content = Find("Content").transform;
        // The content offset is taken from slot 2, the first slot with nothing saved. After 0.25 s
        // the ScrollRect's normalized position has moved off zero.
        Assert.Equal(-Icon(2).localPosition.y - 260, content.localPosition.y, 3);
        Run(0.25f);
        Assert.NotEqual(Vector2.zero, Get<ScrollRect>("Scroll View").normalizedPosition);

        Icon(1).GetComponent<Button>().onClick.Invoke();
        Assert.True(RunUntil(() => ActiveScene != 1));
        Assert.Equal(3, ActiveScene);
    }

    [Fact]
    public void FirstLevelCleared_KeepsTheNextLockedLevelOpen()
    {
        Save(0, 2, 15);
        Load(1);
        Assert.True(Icon(1).GetComponent<Button>().interactable);
        Assert.False(Icon(1).GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void SecretLevels_OpenAt500Stars()
    {
        while (EngineHost.Scenes.Count < 172) EngineHost.Scenes.Insert(2, EngineHost.Scenes[2]);
        // 167 levels at 3 stars give 501, past 500, so slot 167 becomes status 0 and gets an
        // enabled button.
        for (int i = 0; i < 167; i++) Save(i, 3, 10);
        Load(1);
        Assert.Equal(501, LevelSelectionScript.starCount);
        Assert.Equal(0, LevelPrefs.LevelStatus[167]);
        Assert.True(Icon(167).GetComponent<Button>().interactable);
        Assert.False(Icon(168).GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void Escape_LoadsTheMenu_AndTheSecretNoteShowsThenHides()
    {
        Load(1);
        Run(0.1f);
        var note = Find("SecretInfo");
        // ShowInfo places the note 460 units above the given icon's anchored position, and the
        // note hides again within 1.4 s.
        note.GetComponent<SecretLevelInfo>().ShowInfo(Icon(6).gameObject);
        Assert.True(note.GetComponent<Image>().enabled);
        Assert.Equal(Icon(6).GetComponent<RectTransform>().anchoredPosition.y + 460, note.GetComponent<RectTransform>().anchoredPosition.y, 3);
        Run(1.4f);
        Assert.False(note.GetComponent<Image>().enabled);

        EngineHost.PressKey(KeyCode.Escape);
        Assert.True(RunUntil(() => ActiveScene != 1));
        Assert.Equal(0, ActiveScene);
    }
}
