/*
 * Turns on the parent's TwoFingerTutorial component when this object starts.
 */
using UnityEngine;

public class Lv21Enabler : MonoBehaviour
{
    void Start()
    {
        transform.parent.GetComponent<TwoFingerTutorial>().enabled = true;
    }
}
