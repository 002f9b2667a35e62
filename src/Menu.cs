/*
 * Runs the main menu: after short delays it applies saved sound and music settings and enables
 * tapping, and at start it recolors the scene for the saved dark or light mode. One infoOpen flag
 * is shared by the settings and info buttons, the tap handler and the Escape key, so any of them
 * can close the open panel. They do this by replaying the default clip of the Animation stored in
 * lastAnimObj and growing the circle back. A tap while ready plays the opening sound, zooms and
 * lowers the camera with rising speed, then loads a level scene. In light mode a coroutine slowly
 * pulses the camera background brightness.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    private Camera mCam;
    private Transform mCamTF;
    [SerializeField] private float backgroundEffectSpeed = -1f;
    [SerializeField] private int backgroundEffectLength = 150;
    private float fadeSpeed = 0.01f, backEffOffset = 0.0018f, aspectRatioValue = 5.38f;   //Aspect ratio values; every value multiplied with screen height
    [SerializeField] private Text title;
    [SerializeField] private GameObject tapInfo;
    [SerializeField] private Animator circleAnimator;
    [SerializeField] private Image soundButton, musicButton, hapticButton;
    [SerializeField] private GameObject tryMe;
    [SerializeField] private AudioClip buttonSound;

    private Sound soundScript;
    private LevelFade lvFade;
    private AudioSource openingSource;
    private GameObject iconOpenedObject;
    private int backEffCount;
    private bool ready, infoOpen;
    private Vector3 targetCirclePos, infoObjDefPos, targetCircleDefScale;
    private GameObject infoObject;
    private Color circle1DefColor, circle2DefColor, iconDefColor;
    private Animation lastAnimObj;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        // With the default speed of -1 each step is -0.0018, so the light background starts by
        // darkening.
        backEffOffset *= backgroundEffectSpeed;
        soundScript = GameObject.Find("GameSound").GetComponent<Sound>();
        openingSource = GameObject.Find("GameSound").GetComponent<AudioSource>();
        tapInfo.SetActive(false);
        mCam = Camera.main;
        mCamTF = mCam.transform;
        lvFade = GetComponent<LevelFade>();
        // Until MakeReady runs at 0.4 s, ready stays false and a tap does nothing unless a panel
        // is open.
        Invoke("LoadSettings", 0.1f);
        Invoke("MakeReady", 0.4f);
    }

    private void LoadSettings()
    {
        // GetInt returns 0 for a missing key, so only a saved -1 counts; toggling only while on
        // means sound always ends up off.
        if (PlayerPrefs.GetInt("Sound") == -1)
        {
            if (Sound.IsOn())
            {
                SoundOnOff();
            }
        }
        if (PlayerPrefs.GetInt("Music") == -1)
        {
            if (soundScript.IsMusicOn())
            {
                MusicOnOff();
            }
        }
    }

    private void MakeReady() { tapInfo.SetActive(true); ready = true; }

    private void Start()
    {
        if (Sound.IsOn()) { soundButton.color = new Color32(255, 255, 255, 180); }
        else { soundButton.color = new Color32(100, 100, 100, 180); }
        if (soundScript.IsMusicOn()) { musicButton.color = new Color32(255, 255, 255, 180); }
        else { musicButton.color = new Color32(100, 100, 100, 180); }

        aspectRatioValue *= (float)Screen.height / Screen.width;    //Adding height factor
        aspectRatioValue /= 1.7786666f; //Deviding by the minimum aspect ratio

        if (LevelPrefs.bannView != null)
        {
            LevelPrefs.bannView.Hide();
        }

        //Checking if color prefernce is saved
        if (PlayerPrefs.HasKey("Dark"))
        {
            // The saved value is 1 for dark, matching what SwitchColorButton writes.
            LevelPrefs.darkMode = PlayerPrefs.GetInt("Dark") == 1;
            SwitchColor();  //For setting color of game items
        }
        else
        {
            // With no saved preference the scene keeps its built-in colors, and the background
            // pulse is never started.
            tryMe.SetActive(true);
        }


    }

    private void SwitchColor()
    {
        Color32 camCol, sideCol, textCol, shadowCol;    //Temporary variables

        SpriteRenderer circleShadow = GameObject.Find("circle_shadow").GetComponent<SpriteRenderer>();
        circleShadow.gameObject.SetActive(false);   //To update the color
        tryMe.SetActive(false);

        if (LevelPrefs.darkMode)
        { //Dark mode
            // Stopping by string name matches the string-based StartCoroutine below, so dark mode
            // freezes the pulse wherever it was.
            StopCoroutine("BackgorundEffect");
            camCol = new Color32(40, 40, 46, 255);
            sideCol = new Color32(40, 42, 46, 255);
            textCol = new Color32(237, 237, 237, 255);
            shadowCol = new Color32(255, 255, 255, 35);
        }
        else
        { //Light mode
            camCol = new Color32(237, 237, 237, 255);
            sideCol = new Color32(237, 237, 237, 255);
            textCol = new Color32(56, 56, 56, 255);
            StartCoroutine("BackgorundEffect");
            shadowCol = new Color32(255, 255, 255, 55);
        }
        mCam.backgroundColor = camCol;
        // Changing sharedMaterial recolors every renderer that uses that material, not only this
        // child.
        GameObject.Find("Sides").transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.color = sideCol;
        circleShadow.color = shadowCol;
        circleShadow.gameObject.SetActive(true);

        title.color = textCol;
        tapInfo.GetComponent<Text>().color = textCol;
    }

    public void TapToBegin()
    {
        // A tap while a panel is open only closes it; it does not start the game.
        if (infoOpen)
        {
            circleAnimator.SetTrigger("goBig");
            lastAnimObj.Play();
            infoOpen = false;
        }
        else if (ready)
        {
            if (Sound.IsOn()) openingSource.Play();
            StartCoroutine("Fade");
        }
    }

    IEnumerator Fade()
    {
        // Clearing ready first stops a second tap from starting another Fade.
        ready = false;
        lvFade.BeginLevelFade(1);

        GameObject.Find("Sides").SetActive(false); //To hide background coz it will look odd after loading the level 

        //Making easing fade in animation
        while (mCam.orthographicSize > 0.2f)
        {
            mCam.orthographicSize -= fadeSpeed;
            mCamTF.position = new Vector3(mCamTF.position.x, mCamTF.position.y - 0.05f, mCamTF.position.z);
            // Steps grow 0.01, 0.015, 0.02 and so on, so after n ticks the size has shrunk by
            // 0.01n + 0.0025n(n-1), for example 0.35 after 10 ticks.
            fadeSpeed += 0.005f;
            yield return new WaitForSeconds(0.01f);
        }
        // When index 1 holds 0xff, scene 2 is loaded rather than scene 1.
        if (LevelPrefs.LevelStatus[1] == 0xff)    //Check for if not unlocked
        {
            //Load springboard if no level is played; or load springboard with 2nd page
            SceneManager.LoadScene(2);
            yield return null;
        }
        SceneManager.LoadScene(1);
    }

    public void Settings(Animation anim)
    {
        if (Sound.IsOn()) { AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f); }
        if (!infoOpen)
        {
            // Remembering the panel's Animation lets TapToBegin, Escape or a second press close it
            // by replaying its default clip.
            lastAnimObj = anim;
            circleAnimator.SetTrigger("goSmall");
            anim.Play("SettingsOpen");
            infoOpen = true;
        }
        else
        {
            circleAnimator.SetTrigger("goBig");
            lastAnimObj.Play();
            infoOpen = false;
        }
    }

    public void Info(Animation anim)
    {
        if (Sound.IsOn()) { AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f); }
        if (!infoOpen)
        {
            lastAnimObj = anim;
            circleAnimator.SetTrigger("goSmall");
            anim.Play("InfoOpen");
            infoOpen = true;
        }
        else
        {
            circleAnimator.SetTrigger("goBig");
            lastAnimObj.Play();
            infoOpen = false;
        }

    }

    public void SoundOnOff()
    {
        // The button is grey while sound is off and white while it is on, both at alpha 180.
        if (Sound.IsOn())
        {
            soundButton.color = new Color32(100, 100, 100, 180);
            soundScript.SoundOff();
        }
        else
        {
            soundButton.color = new Color32(255, 255, 255, 180);
            soundScript.SoundOn();
        }
    }

    public void MusicOnOff()
    {
        // The state is toggled before it is read, so the colour follows the new state.
        soundScript.MusicOnOff();
        if (soundScript.IsMusicOn()) { musicButton.color = new Color32(255, 255, 255, 180); }
        else { musicButton.color = new Color32(100, 100, 100, 180); }
    }

    public void HapticOnOff()
    {

    }

    public void OneFingerEnable(bool enabled)
    {
        if (enabled == true)
        {
            LevelPrefs.OneFingerEnable();
        }
        else
        {
            LevelPrefs.TwoFingerEnable();
        }
    }

    public void OpenLink(string s)
    {
        if (Sound.IsOn()) { AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f); }
        Application.OpenURL(s);
    }

    public void SwitchColorButton(Image img)
    {

        if (Sound.IsOn()) { AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f); }
        LevelPrefs.darkMode = !LevelPrefs.darkMode; //Switching color
        // Saving 1 or 0 means the next Start finds the key and restores this mode.
        PlayerPrefs.SetInt("Dark", LevelPrefs.darkMode ? 1 : 0);

        // The recolor is delayed by 0.09 s after the press.
        Invoke("SwitchColor", 0.09f);   //For proper visual results; color of the circle is not switching
    }

    IEnumerator BackgorundEffect()
    {
        while (true)
        {
            // Every tick adds the same amount to all three channels, so only brightness changes,
            // not hue.
            mCam.backgroundColor += new Color(backEffOffset, backEffOffset, backEffOffset);
            backEffCount++;
            // After 150 ticks a channel has moved by 0.27 before the sign flips and it moves back.
            // The count and sign persist across stop and restart, so a resumed pulse continues
            // mid-cycle.
            if (backEffCount == backgroundEffectLength)
            {
                backEffCount = 0;
                backEffOffset *= -1f;
            }
            yield return new WaitForSeconds(0.01f);
        }

    }


    private void Update()
    {
        // Escape, which is also the Android back button, closes an open panel first and quits only
        // when none is open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (infoOpen)
            {
                circleAnimator.SetTrigger("goBig");
                lastAnimObj.Play();
                infoOpen = false;
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
