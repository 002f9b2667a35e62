/*
 * Stores a one- or two-finger choice through LevelPrefs and, on Continue, fades the screen out and
 * then loads a scene indexed relative to CurrentLevel.prevSceneCount.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class FingerSelection : MonoBehaviour
{

    LevelFade lvFade;

    void Start()
    {
        // The scene needs an object named Fade that carries a LevelFade component, or FadeOut has
        // nothing to fade with.
        lvFade = GameObject.Find("Fade").GetComponent<LevelFade>();
    }

    public void Continue()
    {
        StartCoroutine("FadeOut");
    }

    public void OneFingerEnable()
    {
        LevelPrefs.OneFingerEnable();
    }

    public void TwoFingerEnable()
    {
        LevelPrefs.TwoFingerEnable();
    }

    IEnumerator FadeOut()
    {
        float fadeTime = lvFade.BeginLevelFade(1);
        // The wait lasts exactly as long as BeginLevelFade reports, so the new scene loads only
        // after the fade finishes.
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(CurrentLevel.prevSceneCount + 6);
    }

}
