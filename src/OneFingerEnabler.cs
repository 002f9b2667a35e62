/*
 * Keeps the one-finger or two-finger control choice in sync with LevelPrefs. On Awake it hides
 * whichever tutorial does not match the saved setting. FingerChange saves the new choice, enables
 * the matching touch controller, may schedule a tutorial, logs an analytics event and calls
 * NextLevel.Continue.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class OneFingerEnabler : MonoBehaviour {

	Transform touch;

	[SerializeField]
	GameObject oneFingTutorial, //we need to disable one of these tutorials based on what's user's choice
		twoFingTutorial;
	[SerializeField]
	bool checkShown = true;
	/// <summary>
	/// The first FingerChange call is ignored. This flag is cleared by that call or 0.2s after
	/// Start, whichever comes first.
	/// </summary>
	bool skipFirst = true;

	void Awake ()
	{
		if (oneFingTutorial != null && !LevelPrefs.OneFingerEnabled)
		{
			oneFingTutorial.SetActive(false);
		}
		if (twoFingTutorial != null && LevelPrefs.OneFingerEnabled)
		{
			twoFingTutorial.SetActive(false);
		}
		touch = GameObject.Find("Touch Control").transform;
	}

	void Start ()
	{
		if (skipFirst)
		{
			Invoke("WaitForSkip", 0.2f);
		}
	}

	void WaitForSkip ()
	{
		skipFirst = false;
	}
	
	/// <summary>
	/// True selects two-finger mode and false selects one-finger mode.
	/// </summary>
	public void FingerChange (bool enabled)
	{
		if (skipFirst)
		{
			skipFirst = false;
			return;
		}
		if (enabled)
		{
			LevelPrefs.TwoFingerEnable();
			CancelInvoke("ShowTutorial");
			if (oneFingTutorial != null)
			{
				oneFingTutorial.SetActive(false);
			}
			if (twoFingTutorial != null)
			{
				// When checkShown is false the tutorial shows even if it was seen before.
				// ShowTutorial sets checkShown back to true, so this bypass works only once.
				if (!checkShown) //if we want to ignore shown this time and show the tutorial always
				{
					Invoke("ShowTutorial", 0.3f);
				}
				else if (!LevelPrefs.Shown) //else we need to check if it has been already shown
				{
					Invoke("ShowTutorial", 0.3f);
				}
			}
            Analytics.CustomEvent("Two_Finger_Selection_Android");
		}
		else
		{
			LevelPrefs.OneFingerEnable();
			CancelInvoke("ShowTutorial");
			if (twoFingTutorial != null)
			{
				twoFingTutorial.SetActive(false);
			}
			if (oneFingTutorial != null)
			{
				if (!checkShown)
				{
					Invoke("ShowTutorial", 0.3f);
				}
				else if (!LevelPrefs.Shown)
				{
					Invoke("ShowTutorial", 0.3f);
				}
			}
            Analytics.CustomEvent("One_Finger_Selection_Android");
		}
		// Exactly one of the two touch controllers stays enabled.
		touch.GetComponent<TouchControl>().enabled = enabled;
		touch.GetComponent<OneFingerTouchControl>().enabled = !enabled;
		GameObject.Find("Canvas").GetComponent<NextLevel>().Continue();
	}

	/// <summary>
	/// Picks the tutorial from the saved setting, not from an argument, then records it as shown.
	/// </summary>
	void ShowTutorial ()
	{
		if (LevelPrefs.OneFingerEnabled)
		{
			oneFingTutorial.SetActive(true);
		}
		else
		{
			twoFingTutorial.SetActive(true);
		}
		LevelPrefs.TutorialShown();
		checkShown = true;
	}
}
