/*
 * Waits for MakeReady to show the tap text. Then, on any touch, it fades out through the Fade
 * object's LevelFade and loads the next build scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialScene : MonoBehaviour
{
    [SerializeField]
    private Text tap;

    private LevelFade lvFade;

    private bool ready;

    void Start()
    {
        lvFade = GameObject.Find("Fade").GetComponent<LevelFade>();
    }

    void Update()
    {
        if (Input.touchCount > 0 && ready)
        {
            // Cleared first so that a held touch starts just one fade.
            ready = false;
            StartCoroutine("FadeOut");
        }
    }

    public void MakeReady()
    {
        ready = true;
        tap.enabled = true;
    }

    IEnumerator FadeOut()
    {
        float fadeTime = lvFade.BeginLevelFade(1);
        yield return new WaitForSeconds(fadeTime);
        // Wraps past the last scene: with 5 scenes, index 4 loads 0.
        SceneManager.LoadScene((SceneManager.GetActiveScene().buildIndex + 1) % SceneManager.sceneCountInBuildSettings);
    }
}
