/*
 * Shows a swipe-down hint until the first finger swipes steeply downward outside the Touch area,
 * then hides the hint and disables itself. Disabling reveals the next hint when one-finger control
 * is on.
 */
using UnityEngine;

public class PauseTutorial : MonoBehaviour
{
	[SerializeField]GameObject tutor;
	[SerializeField]GameObject nextTutor;

	Touch[] touch;

	void OnDisable()
	{
		if (nextTutor != null && LevelPrefs.OneFingerEnabled)
			nextTutor.SetActive(true);
	}

	void OnEnable()
	{
		// When a next hint is set and one-finger control is off, this hint is never shown and the
		// script stays disabled.
		if (nextTutor != null && !LevelPrefs.OneFingerEnabled) {
			enabled = false;
			return;
		}
		tutor.SetActive(true);
	}

	void Update()
	{
		touch = Input.touches;
		for (int i = 0; i < touch.Length; i++) {
			if (touch[i].fingerId == 0) {
				Vector2 hitPosition = Camera.main.ScreenToWorldPoint(touch[i].position);
				RaycastHit2D hit = Physics2D.Raycast(hitPosition, hitPosition);
				if (hit && !hit.transform.CompareTag("Touch")) {
					switch (touch[i].phase) {
						case TouchPhase.Moved:
							Vector2 delta = touch[i].deltaPosition;
							float swipeSlope = Mathf.Abs(delta.y / delta.x);
							if (swipeSlope > 1f && delta.y < -1f) {
								tutor.SetActive(false);
								enabled = false;
							}
							break;
					}
				}
			}
		}
		if (TargetScript.isGameFinished) {
			tutor.SetActive(false);
		}
	}
}
