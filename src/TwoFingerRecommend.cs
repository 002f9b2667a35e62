/*
 * At start, stays visible only when one-finger mode is enabled; otherwise it hides itself.
 */
using UnityEngine;

public class TwoFingerRecommend : MonoBehaviour
{
    void Start()
    {
        if (LevelPrefs.OneFingerEnabled == true)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
