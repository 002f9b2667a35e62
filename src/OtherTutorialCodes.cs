/*
 * Either hides the assigned tutorial at start, or shows it and hides it two seconds later.
 */
using UnityEngine;

public class OtherTutorialCodes : MonoBehaviour
{
	[SerializeField]GameObject tut = null;
	[SerializeField]bool useForDisablingTutorial = false;
	void Start()
	{
		if (useForDisablingTutorial) {
			tut.SetActive(false);
		} else {
			tut.SetActive(true);
			Invoke("Hide", 2f);
		}
	}

	void Hide()
	{
		tut.SetActive(false);
	}
}
