using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On "Canvas": pausing, continuing, and the level's finish with its panel.
/// </summary>
public class NextLevel : MonoBehaviour
{
    public static bool gamePaused;

    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject finishPanel;
    /// <summary>
    /// Time limits in seconds for three, two and one star.
    /// </summary>
    [SerializeField] private float threeStarTime, twoStarTime, oneStarTime;

    private void Awake()
    {
        gamePaused = false;
    }

    public void Pause()
    {
        gamePaused = true;
        Time.timeScale = 0;
        pausePanel.SetActive(true);
    }

    public void Continue()
    {
        gamePaused = false;
        Time.timeScale = 1;
        pausePanel.SetActive(false);
        if (LevelPrefs.bannView != null)
        {
            LevelPrefs.bannView.Hide();
        }
    }

    /// <summary>
    /// Called by TargetScript when the level is done: saves stars and time and shows the finish panel.
    /// </summary>
    public void Finish()
    {
        float time = Time.timeSinceLevelLoad;
        int stars = time <= threeStarTime ? 3 : time <= twoStarTime ? 2 : time <= oneStarTime ? 1 : 0;
        int position = SceneManager.GetActiveScene().buildIndex - CurrentLevel.prevSceneCount - 1;
        LevelPrefs.LevelFinished(LevelPrefs.LevelCodes[position], stars, time);
        finishPanel.SetActive(true);
    }

    /// <summary>
    /// The finish panel's button.
    /// </summary>
    public void LoadNextLevel()
    {
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        float fadeTime = GameObject.Find("Fade").GetComponent<LevelFade>().BeginLevelFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene((SceneManager.GetActiveScene().buildIndex + 1) % SceneManager.sceneCountInBuildSettings);
    }
}
