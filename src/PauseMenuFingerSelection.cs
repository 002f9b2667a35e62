/*
 * Turns the toggle on at start when one-finger control is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuFingerSelection : MonoBehaviour
{

	void Start()
	{
		if (LevelPrefs.OneFingerEnabled) {
			GetComponent<Toggle>().isOn = true;
		}
	}
}
