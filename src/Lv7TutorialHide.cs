/*
 * Hides its object after a pause ends: Update arms once NextLevel.gamePaused is true and
 * deactivates on the first unpaused frame after that. While active, buttonHeadlight shows only
 * when LevelPrefs.OneFingerEnabled is set.
 */
using UnityEngine;

public class Lv7TutorialHide : MonoBehaviour
{
    private bool ready;
    [SerializeField]
    private GameObject buttonHeadlight;
    void Update()
    {
        if (NextLevel.gamePaused)
        {
            ready = true;
        }
        else if (ready)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (buttonHeadlight != null)
        {
            if (LevelPrefs.OneFingerEnabled)
            {
                buttonHeadlight.SetActive(true);
            }
            else
            {
                buttonHeadlight.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        if (buttonHeadlight != null)
        {
            // Hidden again whenever this object is disabled.
            buttonHeadlight.SetActive(false);
        }
    }
}
