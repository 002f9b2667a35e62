/*
 * Runs the one-finger tutorial, falling back to the two-finger tutorial when one-finger control is
 * off; otherwise it shows the first hint while the touch object is active. A single finger
 * dragging more than 3 world units on the Touch area swaps to the second hint. Lifting that finger
 * there disables the script, speeds up the fade and later stops the arrow animation at the end of
 * a cycle.
 */
using UnityEngine;
using System.Collections;

public class OneFingerTutorial : MonoBehaviour
{
	[SerializeField]GameObject touchObj = null;
	[SerializeField]GameObject tutor1 = null;
	[SerializeField]GameObject tutor2 = null;
	GameObject tutorialObj;
	GameObject currentTutorial;
	Animation anim;
	Touch[] touch;
	Vector2 touchStarted;

	void OnEnable()
	{
		if (!LevelPrefs.OneFingerEnabled) {
			SwitchTutorial();
			return;
		}

		LevelPrefs.TutorialShown();
		tutor1.SetActive(true);
		currentTutorial = tutor1;
		tutorialObj = gameObject;
	}

	void SwitchTutorial()
	{
		transform.parent.FindChild("Tutorial").gameObject.SetActive(true);
		transform.parent.GetComponent<TwoFingerTutorial>().enabled = true;
		gameObject.SetActive(false);
	}

	void Update()
	{
		// While the touch object is hidden, the current hint is hidden too and touches are
		// ignored.
		if (!touchObj.activeSelf) {
			if (tutorialObj.activeSelf)
				currentTutorial.SetActive(false);
			return;
		} 

		if (!currentTutorial.activeSelf) {
            if (!LevelPrefs.OneFingerEnabled)
            {
                SwitchTutorial();
                return;
            }
            currentTutorial.SetActive (true);
		}

		touch = Input.touches;
		if (touch.Length == 1 && touch[0].fingerId == 0) {
			Vector2 hitPosition = Camera.main.ScreenToWorldPoint(touch[0].position);
			RaycastHit2D hit = Physics2D.Raycast(hitPosition, hitPosition);
			if (hit && hit.transform.CompareTag("Touch")) {
				switch (touch[0].phase) {
					case TouchPhase.Began:
						touchStarted = Camera.main.ScreenToWorldPoint(touch[0].position);
						
						break;
					case TouchPhase.Moved:

						if (((Vector2)Camera.main.ScreenToWorldPoint(touch[0].position) - touchStarted).magnitude > 3f) {
							tutor1.SetActive(false);
							if (tutor2 != null) {
								currentTutorial = tutor2;
								tutor2.SetActive(true);
							} else {
								enabled = false;
							}
						}

						break;
					case TouchPhase.Ended:
						enabled = false;
						if (tutor2 == null) break;
						Animation anim2 = tutor2.GetComponent<Animation>();
						anim2["FadeAndHide"].speed = 3f;
						Invoke("Finish", 0.75f);

						break;
				}
			}
		}
	}

	void Finish()
	{
		anim = tutor2.transform.GetChild(0).GetComponent<Animation>();
		StartCoroutine("StopAnim");
	}

	/// <summary>
	/// Polls every 0.02 s until the fractional part of the Lv1Arrow clip time reaches 0.95 (a time
	/// of 2.97 stops it), so the arrow halts near the end of a loop rather than midway.
	/// </summary>
	IEnumerator StopAnim()
	{
		while (anim["Lv1Arrow"].time - (int)anim["Lv1Arrow"].time < 0.95) {
			yield return new WaitForSeconds(0.02f);
		}
		anim.Stop();
	}
}
