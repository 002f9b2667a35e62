/*
 * Steps a player through a two-finger gesture using four tutos panels. Touches by the first finger
 * on an object tagged Touch move from panel 0 to panel 1. A second finger then shows panel 2, and
 * panel 3 after 2 s. Lifting that second finger while the first has been held ends the tutorial by
 * disabling this script, while wrong input calls BeginTutorial to start over. When one-finger mode
 * is on and switchable is set, SwitchTutorial hands over to the TutorialOneFing object instead.
 */
using UnityEngine;

public class TwoFingerTutorial : MonoBehaviour
{
    [SerializeField]
    private GameObject[] tutos;

    /// <summary>
    /// Set once a second finger begins or moves; it then stops first-finger moves from reshowing
    /// panel 1, and first-finger lifts from restarting.
    /// </summary>
    private bool pass;
    /// <summary>
    /// True unless the first finger is down on the Touch area: its Began clears it, and Reset sets
    /// it back 0.1 s after it lifts.
    /// </summary>
    private bool secPass = true;
    /// <summary>
    /// True from each (re)start until the player's next input; mistakes restart the tutorial only
    /// once it is false.
    /// </summary>
    private bool justBegin = true;

    private GameObject tutorialObj;

    [SerializeField]
    private bool switchable = true;
    [SerializeField]
    private GameObject touchObj;
    private Touch[] touch;

    void BeginTutorial()
    {
        // Drops pending NextTut and Reset calls so that an old panel switch cannot fire after the
        // restart.
        CancelInvoke();
        for (int i = 0; i < tutos.Length; i++)
        {
            tutos[i].SetActive(false);
        }
        tutos[0].SetActive(true);
        justBegin = true;
    }

    void SwitchTutorial()
    {
        if (switchable == false)
        {
            return;
        }

        GameObject.Find("Canvas").transform.FindChild("TutorialOneFing").gameObject.SetActive(true);
        enabled = false;
    }

    void OnEnable()
    {
        if (switchable == true && LevelPrefs.OneFingerEnabled == true)
        {
            SwitchTutorial();
            return;
        }

        tutorialObj = transform.GetChild(0).gameObject;
        BeginTutorial();
    }

    void Update()
    {
        // tutorialObj mirrors touchObj's active state, and no touches are processed while touchObj
        // is hidden.
        if(touchObj.activeSelf == false)
        {
            if(tutorialObj.activeSelf)
            {
                tutorialObj.SetActive(false);
            }
            return;
        }
        else
        {
            if(tutorialObj.activeSelf == false)
            {
                // Coming back into view with one-finger mode on hands over to the one-finger
                // tutorial.
                if (LevelPrefs.OneFingerEnabled == true)
                {
                    SwitchTutorial();
                    return;
                }

                tutorialObj.SetActive(true);
            }
        }

        touch = Input.touches;
        for (int i = 0; i < touch.Length; i++)
        {
            // Only finger ids 0 and 1 are read, so the first touch down must be the one on the
            // Touch area.
            if (touch[i].fingerId == 0)
            {
                Vector2 hitPosition = Camera.main.ScreenToWorldPoint(touch[i].position);

                RaycastHit2D hit = Physics2D.Raycast(hitPosition, hitPosition);

                if (hit && hit.transform.CompareTag("Touch"))
                {
                    switch (touch[i].phase)
                    {
                        case TouchPhase.Began:
                            secPass = false;
                            break;
                        case TouchPhase.Moved:
                            if (pass == false)
                            {
                                justBegin = false;
                                tutos[0].SetActive(false);
                                tutos[1].SetActive(true);
                            }
                            break;
                        case TouchPhase.Stationary:
                            justBegin = false;
                            break;
                        case TouchPhase.Ended:
                            // Reset is queued 0.1 s late, so a second finger lifted just
                            // afterwards still sees secPass false.
                            Invoke("Reset", 0.1f);
                            if (pass == false && justBegin == false)
                            {
                                BeginTutorial();
                            }
                            break;
                    }
                }
                else
                {
                    if (justBegin == false)
                    {
                        BeginTutorial();
                    }
                }
            }
            else if (touch[i].fingerId == 1)
            {
                switch (touch[i].phase)
                {
                    case TouchPhase.Began:
                        tutos[0].SetActive(false);
                        tutos[1].SetActive(false);
                        tutos[2].SetActive(true);
                        Invoke("NextTut", 2);
                        pass = true;
                        justBegin = false;

                        break;
                    case TouchPhase.Moved:
                        pass = true;
                        break;
                    case TouchPhase.Ended:
                        // This also cancels a pending Reset, leaving secPass false if the first
                        // finger lifted less than 0.1 s earlier.
                        CancelInvoke();
                        tutos[0].SetActive(false);
                        tutos[1].SetActive(false);
                        tutos[2].SetActive(false);
                        tutos[3].SetActive(false);

                        // The tutorial ends only if the first finger was down on the area and some
                        // input followed the last restart; otherwise it starts over.
                        if (secPass == true || justBegin == true)
                        {
                            pass = false;
                            BeginTutorial();
                        }
                        else
                        {
                            enabled = false;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Queued 2 s after the second finger begins; replaces panels 1 and 2 with panel 3.
    /// </summary>
    void NextTut()
    {
        tutos[1].SetActive(false);
        tutos[2].SetActive(false);
        tutos[3].SetActive(true);
    }

    void Reset()
    {
        secPass = true;
    }
}
