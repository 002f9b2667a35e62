/*
 * Builds the level-selection grid in Awake. It clones a template icon through AddLevelButton once
 * per level, in four ranges placed one below another: A, B, C and secret, with a separator before
 * each range after A. Each icon is filled from LevelPrefs.LevelStatus and LevelElapsedTime. Those
 * values also add up into the shared static totals starCount, point and notOpenedLevelCount.
 * Layout state (theMostUpPoint, the parent height, lockPoint, lastOneWasUnlocked) carries over
 * from one AddLevelButton call to the next, so the ranges must be built in this order. Clicking an
 * icon fades the screen out and then loads its build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectionScript : MonoBehaviour
{
    /// <summary>
    /// Y positions of the first and second separators, set each time Awake runs.
    /// </summary>
    public static float twoBallStartPoint;
    public static float multiBallStartPoint;
    /// <summary>
    /// Every created icon in creation order, with the scene's first-level icon first when
    /// skipLevelIconObject is set; it has room for 200 icons.
    /// </summary>
    public static GameObject[] levelIcons;
    private int levelIconsCount;

    // Game Specific Variables
    public static int basePoint = 237;
    /// <summary>
    /// A level with s stars scores basePoint + starPoint * s minus its elapsed time; for example, 3
    /// stars in 12.5 s gives 237 + 270 - 12.5 = 494.5.
    /// </summary>
    public static int starPoint = 90;
    private LevelFade lvFade;
    private RectTransform parentRect;
    /// <summary>
    /// Y of the current row; rows go downward from -20, and each new row subtracts
    /// verticalSpaceBetweenIcons.
    /// </summary>
    private float theMostUpPoint = -20;

    #region EditorValues
    [SerializeField] private GameObject levelIconObject, secretLevelIconObject;
    [SerializeField] private RectTransform seperate, seperate2, secretSeperate;
    [SerializeField] private AudioClip buttonSound;

    /// <summary>
    /// Template that AddLevelButton clones; it is replaced by a secret icon copy before the secret
    /// range.
    /// </summary>
    private GameObject insantiateObj;
    [Header("If \"levelIconObject\" is stands for first level, check variable below")]
    [Tooltip("If levelIconObject is used for representing first level icon, check this variable.")]
    [SerializeField] private bool skipLevelIconObject;
    [SerializeField] private int firstBuildIndex;
    [SerializeField] private int iconNumberInARow;
    [SerializeField] private float horizontalSpaceBetweenIcons;
    [SerializeField] private float verticalSpaceBetweenIcons;
    [SerializeField] private int bLevelsBegin;
    [SerializeField] private int cLevelsBegin;
    [SerializeField] private int secretLevelCount;

    #endregion

    /// <summary>
    /// Set after a level with 1 to 3 stars, which lets the next locked level show as open once.
    /// </summary>
    private bool lastOneWasUnlocked;

    private float theMostLeftPoint;
    /// <summary>
    /// Y of the last status-0 icon built so far; savedLockPoint keeps the first nonzero value from
    /// the A or B range so later ranges cannot move it, and the final value sets the scroll
    /// position.
    /// </summary>
    private float lockPoint;
    private float savedLockPoint;

    private Transform newIconTransform;
    private int[] levelStatuses;
    private int threeStarCount;
    /// <summary>
    /// Totals reset in Awake and added to by every icon that is built.
    /// </summary>
    public static int starCount, notOpenedLevelCount;
    public static float point;

    private void Awake()
    {
        // Resetting for possible reload issues
        starCount = 0;
        point = 0;
        notOpenedLevelCount = 0;
        levelIcons = new GameObject[200];

        lvFade = GameObject.Find("Fade").GetComponent<LevelFade>();
        parentRect = GetComponent<RectTransform>();

        int totalScene = SceneManager.sceneCountInBuildSettings;
        int bIconsBeginFrom = 0;

        // To Overcome Upper Level Problem
        if (LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[bLevelsBegin - 1]] == 255) LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[bLevelsBegin - 1]] = 0;
        // A status of 255 at index bLevelsBegin - 1 (the line above) and at cLevelsBegin - 1
        // becomes 0, so the first B level and the first C level always show as open rather than
        // locked.
        if (LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[cLevelsBegin - 1]] == 255) LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[cLevelsBegin - 1]] = 0;


        // Centers the row; with 4 per row and spacing 100 the leftmost icon is at -100 * 1 - 50 =
        // -150, giving -150, -50, 50, 150; with 5 per row it is at -200.
        if (iconNumberInARow % 2 == 0)
        {
            theMostLeftPoint = -horizontalSpaceBetweenIcons * (iconNumberInARow / 2 - 1) - horizontalSpaceBetweenIcons / 2;
        }
        else
        {
            theMostLeftPoint = (int)(-horizontalSpaceBetweenIcons * (iconNumberInARow / 2 ));   
        }


        if (skipLevelIconObject)
        {
            insantiateObj = Instantiate(levelIconObject);
            // Later icons map one build index further. The listener below reads this field when
            // clicked, so firstBuildIndex - 1 is the value from before this increment.
            firstBuildIndex++;
            bIconsBeginFrom = 1;
            // The scene icon takes column 0 of the first row, and A icons start at i = 1 so they
            // fill the rest of that row.
            theMostUpPoint -= verticalSpaceBetweenIcons;
            parentRect.sizeDelta = new Vector2(0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons);

            levelIconObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(theMostLeftPoint, theMostUpPoint);
            levelIconObject.GetComponent<Button>().onClick.AddListener(() => { LoadLevel(firstBuildIndex - 1); });
            levelIcons[levelIconsCount++] = levelIconObject;

            Transform t = levelIconObject.transform;
            Text text = t.GetChild(7).GetComponent<Text>();
            // Reads LevelStatus[0] directly rather than through LevelCodes; 255 locks the icon, 0
            // leaves it open, and 1 to 3 show stars and add to the totals in the same way as
            // AddLevelButton.
            switch (LevelPrefs.LevelStatus[0])
            {
                case 255:
                    t.GetChild(0).gameObject.SetActive(false);
                    t.GetChild(1).gameObject.SetActive(false);
                    t.GetChild(2).gameObject.SetActive(true);
                    levelIconObject.GetComponent<Button>().interactable = false;
                    break;

                case 0:
                    break;

                case 1:
                    t.GetChild(1).GetChild(1).gameObject.SetActive(true);
                    starCount++;
                    point += (basePoint + starPoint * 1) - LevelPrefs.LevelElapsedTime[0];
                    text.text = LevelPrefs.LevelElapsedTime[0].ToString("0.0") + "s";
                    text.enabled = true;
                    lastOneWasUnlocked = true;
                    break;

                case 2:
                    t.GetChild(1).GetChild(0).gameObject.SetActive(true);
                    t.GetChild(1).GetChild(1).gameObject.SetActive(true);
                    starCount += 2;
                    point += (basePoint + starPoint * 2) - LevelPrefs.LevelElapsedTime[0];
                    text.text = LevelPrefs.LevelElapsedTime[0].ToString("0.0") + "s";
                    text.enabled = true;
                    lastOneWasUnlocked = true;
                    break;

                case 3:
                    t.GetChild(1).GetChild(0).gameObject.SetActive(true);
                    t.GetChild(1).GetChild(1).gameObject.SetActive(true);
                    t.GetChild(1).GetChild(2).gameObject.SetActive(true);
                    point += (basePoint + starPoint * 3) - LevelPrefs.LevelElapsedTime[0];
                    starCount += 3;
                    threeStarCount++;
                    text.text = LevelPrefs.LevelElapsedTime[0].ToString("0.0") + "s";
                    text.enabled = true;
                    lastOneWasUnlocked = true;
                    break;

                default:
                    break;
            }
            if (LevelPrefs.bannView != null)
            {
                LevelPrefs.bannView.Hide();
            }
        }

        else
        {
            // Without the skip, the scene icon itself is the template that gets cloned and
            // recolored.
            insantiateObj = levelIconObject;
        }

        int aLevelCount = bIconsBeginFrom;
        // After this loop aLevelCount equals bLevelsBegin - 1, which is the number of A levels
        // including the scene icon.
        for (; aLevelCount < bLevelsBegin - 1; aLevelCount++) AddLevelButton(aLevelCount, 0);

        if (lockPoint != 0) savedLockPoint = lockPoint;

        Transform iconTransformSelected = insantiateObj.transform;

        // Recoloring the template greys every B icon cloned after this; the later change to
        // background 90 darkens the C icons further.
        iconTransformSelected.GetComponent<Image>().color = new Color32(130, 130, 130, 255);
        iconTransformSelected.GetChild(0).GetComponent<Text>().color = new Color32(220, 220, 220, 225);
        iconTransformSelected.GetChild(1).GetChild(0).GetComponent<Image>().color = new Color32(220, 220, 220, 225);
        iconTransformSelected.GetChild(1).GetChild(1).GetComponent<Image>().color = new Color32(220, 220, 220, 225);
        iconTransformSelected.GetChild(1).GetChild(2).GetComponent<Image>().color = new Color32(220, 220, 220, 225);
        iconTransformSelected.GetChild(7).GetComponent<Text>().color = new Color32(220, 220, 220, 225);

        // With vertical spacing 200 and the last row at Y, the separator lands at Y - 150 and the
        // next range's first row at Y - 300.
        theMostUpPoint -= verticalSpaceBetweenIcons - 50;
        parentRect.sizeDelta = new Vector2(0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons - 50);

        seperate.anchoredPosition = new Vector2(0, theMostUpPoint);
        twoBallStartPoint = theMostUpPoint;
        theMostUpPoint += 50;

        // B Levels
        int bLevelCount = 0;
        // Passing aLevelCount as begin continues the labels and the LevelCodes indices after the A
        // range, while i restarts at 0 so a new row begins.
        for (; bLevelCount < cLevelsBegin - bLevelsBegin; bLevelCount++)
        {
            AddLevelButton(bLevelCount, aLevelCount);
        }

        // Keeps the A range's lockPoint if it found one; otherwise remembers the B range's value.
        if (savedLockPoint != 0) lockPoint = savedLockPoint;
        else savedLockPoint = lockPoint;

        iconTransformSelected.GetComponent<Image>().color = new Color32(90, 90, 90, 255);

        theMostUpPoint -= verticalSpaceBetweenIcons - 50;
        parentRect.sizeDelta = new Vector2(0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons - 50);

        seperate2.anchoredPosition = new Vector2(0, theMostUpPoint);
        multiBallStartPoint = theMostUpPoint;
        theMostUpPoint += 50;

        int cLevelCount = 0;
        // Example: 100 scenes, firstBuildIndex 3 after the skip, bIconsBeginFrom 1, 20 A, 30 B and
        // 5 secret gives 100 - 3 + 1 - 20 - 30 - 5 - 1 = 42 C levels.
        for (; cLevelCount < totalScene - firstBuildIndex + bIconsBeginFrom - aLevelCount - bLevelCount - secretLevelCount - 1; cLevelCount++)
        {
            AddLevelButton(cLevelCount, bLevelCount + aLevelCount);
        }

        if (savedLockPoint != 0)  lockPoint = savedLockPoint;
        theMostUpPoint -= verticalSpaceBetweenIcons - 50;
        parentRect.sizeDelta = new Vector2(0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons - 50);
        secretSeperate.anchoredPosition = new Vector2(0, theMostUpPoint);
        theMostUpPoint += 50;

        // Secret Levels
        insantiateObj = Instantiate(secretLevelIconObject);
        // Secret icons are cloned from a fresh, active copy of secretLevelIconObject.
        insantiateObj.SetActive(true);

        bool hepsiKilitli = false;
        // The 500-star check counts only stars from the A, B and C ranges, because secret icons
        // are added after it.
        if (starCount < 500) hepsiKilitli = true;

        // This count equals secretLevelCount when the C loop ran its full count.
        for (int i = 0; i < totalScene - firstBuildIndex + bIconsBeginFrom - aLevelCount - bLevelCount - cLevelCount - 1; i++)
        {
            // Writes back into LevelPrefs.LevelStatus: below 500 stars every secret level becomes
            // 255; otherwise any status above 3 becomes 0 so it shows open.
            if (hepsiKilitli) LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[i + aLevelCount + bLevelCount + cLevelCount]] = 255;
            else
            {
                if(LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[i + aLevelCount + bLevelCount + cLevelCount]] > 3)
                LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[i + aLevelCount + bLevelCount + cLevelCount]] = 0;
            }
            // Cleared before each icon, so a starred secret level never opens the next one.
            lastOneWasUnlocked = false;
            AddLevelButton(i, aLevelCount + bLevelCount + cLevelCount);
        }

        // If the last C level is open or played and no range set lockPoint, the scroll target
        // becomes the last icon created.
        if (LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[aLevelCount + bLevelCount + cLevelCount - 1]] < 4)
        {
            if (lockPoint == 0)
            {
                lockPoint = newIconTransform.localPosition.y;
            }
        }
        // lockPoint is a y below the top, so a value of -1000 moves the content to y = 1260.
        transform.localPosition = new Vector3(0, -lockPoint - 260, 0);
        // UpdateTabs runs 0.2 s after Awake rather than inside it.
        Invoke(nameof(UpdateTabs), 0.2f);
    }

    private void UpdateTabs()
    {
        // Normalized scroll = (height - (-lockPoint + 260 + 130, or + 180 when -lockPoint > 4200))
        // / height; height 6000 with lockPoint -1000 gives 4610 / 6000 ≈ 0.77.
        transform.parent.parent.GetComponent<MenuTabAndColor>().ScrollChange(new Vector2(0, (GetComponent<RectTransform>().sizeDelta.y - (-lockPoint + 260 + (-lockPoint > 4200 ? 180 : 130))) / GetComponent<RectTransform>().sizeDelta.y));
    }

    /// <summary>
    /// Places one icon: i is its index inside its range, so each range starts a new row, and begin
    /// is the range's offset in LevelCodes and in the labels.
    /// </summary>
    private void AddLevelButton(int i, int begin)
    {
        // Update scrollable field
        if (i % iconNumberInARow == 0)
        {
            theMostUpPoint -= verticalSpaceBetweenIcons;
            parentRect.sizeDelta = new Vector2(0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons);
        }
        GameObject newButton = Instantiate(insantiateObj, transform);

        // The column is i % iconNumberInARow; with 4 per row and spacing 100, i = 6 sits at -150 +
        // 200 = 50.
        newButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(theMostLeftPoint + (horizontalSpaceBetweenIcons * (i % iconNumberInARow)), theMostUpPoint);

        levelIcons[levelIconsCount++] = newButton;

        newIconTransform = newButton.transform;
        newIconTransform.GetChild(0).GetComponent<Text>().text = (i + 1 + begin).ToString();

        Text text = newIconTransform.GetChild(7).GetComponent<Text>();
        // LevelCodes maps the icon's position to the key used by LevelStatus and LevelElapsedTime.
        int index = LevelPrefs.LevelCodes[i + begin];
        switch (LevelPrefs.LevelStatus[index])
        {
            // Status 0 means open with no stars; the icon still becomes the scroll target and, if
            // it has a time, scores basePoint minus that time.
            case 0:
                lockPoint = newIconTransform.localPosition.y;
                // noTime marks a level with no recorded time, so only a real time is shown and
                // scored.
                if (LevelPrefs.LevelElapsedTime[index] != LevelPrefs.noTime)
                {
                    text.text = LevelPrefs.LevelElapsedTime[index].ToString("0.0") + "s";
                    text.enabled = true;
                    point += basePoint - LevelPrefs.LevelElapsedTime[index]; 
                }
                lastOneWasUnlocked = false;
                break;

            case 1:
                newIconTransform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                starCount++;
                text.text = LevelPrefs.LevelElapsedTime[index].ToString("0.0") + "s";
                text.enabled = true;
                point += (basePoint + starPoint * 1) - LevelPrefs.LevelElapsedTime[index];
                lastOneWasUnlocked = true;
                break;

            case 2:
                newIconTransform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                newIconTransform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                starCount +=2;
                text.text = LevelPrefs.LevelElapsedTime[index].ToString("0.0") + "s";
                text.enabled = true;
                point += (basePoint + starPoint * 2) - LevelPrefs.LevelElapsedTime[index];
                lastOneWasUnlocked = true;
                break;

            case 3:
                newIconTransform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                newIconTransform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                newIconTransform.GetChild(1).GetChild(2).gameObject.SetActive(true);
                starCount += 3;
                text.text = LevelPrefs.LevelElapsedTime[index].ToString("0.0") + "s";
                text.enabled = true;
                point += (basePoint + starPoint * 3) - LevelPrefs.LevelElapsedTime[index];
                threeStarCount++;
                lastOneWasUnlocked = true;
                break;

            // Any other status, such as 255, is locked unless the previous icon had stars; in that
            // case it stays open but clears the flag, so only one level past the last starred one
            // opens. Either way it counts as not opened.
            default:
                if (!lastOneWasUnlocked)
                {
                    newIconTransform.GetChild(0).gameObject.SetActive(false);
                    newIconTransform.GetChild(1).gameObject.SetActive(false);
                    newIconTransform.GetChild(2).gameObject.SetActive(true);
                    newIconTransform.GetComponent<Button>().interactable = false;
                }
                else
                {
                    lastOneWasUnlocked = false;
                }
                notOpenedLevelCount++;
                break;
        }
        // Build index = i + firstBuildIndex - 1 + begin; for example, firstBuildIndex 3, begin 0
        // and i 1 give 3. The value is copied to a local so the lambda keeps it.
        int index2 = i + ((firstBuildIndex - 1) + begin);
        newIconTransform.GetComponent<Button>().onClick.AddListener(() => { LoadLevel(index2); });
    }

    public void LoadLevel(int levelNumber)
    {
        // The scene loads when the fade finishes, while the click sound plays at once if sound is
        // on.
        StartCoroutine(FadeOut(levelNumber));
        if (Sound.IsOn())
        {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.17f);
        }
    }

    private System.Collections.IEnumerator FadeOut(int levelNumber)
    {
        // BeginLevelFade returns how long to wait before changing scenes.
        float fadeTime = lvFade.BeginLevelFade(1);

        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene(levelNumber);
    }

    private void Update()
    {
        // Escape fades back to build index 0.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(FadeOut(0));
        }
    }
}
