/*
 * Replaces a UI Text's content with the string for LevelPrefs.language. Awake keeps the text typed
 * into the Text component as the Turkish version, and the other languages come from serialized
 * fields. SetLanguage runs shortly after each enable. Start lightens the color in dark mode unless
 * disableColorSwitch is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localization : MonoBehaviour
{
    /// <summary>
    /// Filled from the Text in Awake rather than serialized.
    /// </summary>
    private string turkish;

    [SerializeField]
    private bool disableColorSwitch;

    [SerializeField, Multiline]
    private string english;

    [SerializeField, Multiline]
    private string french;

    [SerializeField, Multiline]
    private string german;

    [SerializeField, Multiline]
    private string spanish;

    [SerializeField, Multiline]
    private string portuguese;

    [SerializeField, Multiline]
    private string chinese;

    [SerializeField, Multiline]
    private string japanese;

    [SerializeField, Multiline]
    private string korean;

    [SerializeField, Multiline]
    private string russian;
    Text textArea;

    void Awake()
    {
        textArea = GetComponent<Text>();
        // Awake runs before the delayed SetLanguage, so the Turkish text is read before it can be
        // overwritten.
        turkish = textArea.text;
    }

    private void Start()
    {
        if (!disableColorSwitch && LevelPrefs.darkMode)
        {
            textArea.color = new Color32(237, 237, 237, 255);
        }
    }

    private void OnEnable()
    {
        // Delayed slightly instead of run at once; each enable applies the current language again.
        Invoke("SetLanguage",0.001f);
    }

    #region Setting
    void SetLanguage()
    {
        string textToBeSet = string.Empty;
        // Catalan falls back to Spanish and Dutch to German; every Chinese variant uses one
        // string, and Unknown or any unlisted language uses English.
        switch (LevelPrefs.language)
        {
            case SystemLanguage.Catalan:
                textToBeSet = spanish;
                break;
            case SystemLanguage.Chinese:
                textToBeSet = chinese;
                break;
            case SystemLanguage.Dutch:
                textToBeSet = german;
                break;
            case SystemLanguage.English:
                textToBeSet = english;
                break;
            case SystemLanguage.French:
                textToBeSet = french;
                break;
            case SystemLanguage.German:
                textToBeSet = german;
                break;
            case SystemLanguage.Japanese:
                textToBeSet = japanese;
                break;
            case SystemLanguage.Korean:
                textToBeSet = korean;
                break;
            case SystemLanguage.Portuguese:
                textToBeSet = portuguese;
                break;
            case SystemLanguage.Russian:
                textToBeSet = russian;
                break;
            case SystemLanguage.Spanish:
                textToBeSet = spanish;
                break;
            case SystemLanguage.Turkish:
                textToBeSet = turkish;
                break;
            case SystemLanguage.ChineseSimplified:
                textToBeSet = chinese;
                break;
            case SystemLanguage.ChineseTraditional:
                textToBeSet = chinese;
                break;
            case SystemLanguage.Unknown:
                textToBeSet = english;
                break;
            default:
                textToBeSet = english;
                break;
        }
        textArea.text = textToBeSet;
    }
    #endregion
}
