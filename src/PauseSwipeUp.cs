/*
 * Shows the banner for unpaid players when enabled, and resumes the game on a steep upward swipe.
 */
using UnityEngine;

public class PauseSwipeUp : MonoBehaviour
{
	NextLevel nl;

	void Start()
	{
		nl = GameObject.Find("Canvas").GetComponent<NextLevel>();
	}

	void OnEnable()
	{
		if (!LevelPrefs.Paid && LevelPrefs.bannView != null)
			LevelPrefs.bannView.Show();
	}

	Touch touch;
	Vector2 positionDiff;

	void Update()
	{
		if (Input.touchCount > 0) {
			touch = Input.GetTouch(0);
			positionDiff = touch.deltaPosition;
			// Rescales the touch delta to this frame's unscaled length: 20 pixels over 0.032 s,
			// with a 0.016 s frame, counts as 10.
			if (touch.deltaTime != 0)
				positionDiff *= Time.unscaledDeltaTime / touch.deltaTime;
			float swipeSlope = Mathf.Abs(positionDiff.y / positionDiff.x);
			if (swipeSlope > 1f && positionDiff.y > 10f) {
				nl.Continue();
			}
		}
	}
}
