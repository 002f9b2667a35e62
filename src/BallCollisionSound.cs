/*
 * Handles a ball's hits. It plays impact sounds, breaks the ball after repeated Breaker hits, and
 * puts it back at its start position when it breaks or slows down after touching a Player-tagged
 * object. Breaking detaches the child effect so it plays in place while the ball is hidden, and
 * OnEnable reattaches it. A ready flag drops further collisions for 0.01 s after each counted one.
 */
using UnityEngine;

public class BallCollisionSound : MonoBehaviour {

	AudioSource audioSource;
	AudioClip clip;
	float volume = 1f;

	bool ready = true;

	GameObject tempObject;
	GameObject effect;
	Transform effectTf;

	public int hitCount = 0;
	[SerializeField] int hitToBreak = 3;
	[SerializeField] float minSpeed = 0.25f;

	TrailRenderer trailRend;
	TouchControl tc;
	OneFingerTouchControl oftc;
	[SerializeField] bool freeBall = false;
	Vector2 beginPosition;
	bool restored = true;
	Rigidbody2D rb;

	// Use this for initialization
	void Start() {

		if (!freeBall) {
			gameObject.SetActive(false);
		}

		if (GameObject.Find("GameSound") != null && Sound.IsOn() == false) {
			volume = 0;
		}

		audioSource = GetComponent<AudioSource>();
		clip = audioSource.clip;

		trailRend = GetComponent<TrailRenderer>();
		oftc = GameObject.Find("Touch Control").GetComponent<OneFingerTouchControl>();
		tc = GameObject.Find("Touch Control").GetComponent<TouchControl>();
		rb = GetComponent<Rigidbody2D>();

// Bütün level scriptleri çalıştıktan sonra isStatic'i false yapıp,
// kolliderları çalıştırıyoruz
Invoke("UncheckStatic", 0.2f);

effectTf.GetComponent<AudioSource>().volume = volume;

	}

	void UncheckStatic() {
		gameObject.isStatic = false;
		// The position used on reset is taken once statics are cleared, 0.2 s after Start.
		beginPosition = transform.position;
	}

	void Awake() {
		effectTf = transform.GetChild(0);
		effect = effectTf.gameObject;
	}

	void OnEnable() {
		effect.SetActive(false);
		effectTf.parent = transform;
		effectTf.localPosition = Vector3.zero;
	}

	void OnCollisionEnter2D(Collision2D coll) {
		tempObject = coll.gameObject;

		if (ready) {

			// Balls that are not free ignore hits until TouchControl reports the ball as released.
			if (!freeBall && !TouchControl.ballReleased) {
				return;
			}

			restored = false;

			if (tempObject.CompareTag("Block") || tempObject.CompareTag("Breaker")) {
				audioSource.PlayOneShot(clip, volume);
			} else if (tempObject.CompareTag("Player")) {
				CancelInvoke("CheckSpeed");
				InvokeRepeating("CheckSpeed", 0.5f, 0.5f);
				audioSource.Play();
			}

			// hitCount counts consecutive Breaker hits; with hitToBreak 3, the fourth in a row
			// (hitCount 4) breaks the ball, and any other hit starts the count over.
			if (!tempObject.CompareTag("Breaker")) {
				hitCount = 0;
			} else {
				hitCount++;
				if (hitCount > hitToBreak) {
					hitCount = 0;
					effect.transform.parent = null;
					effect.SetActive(true);
					gameObject.SetActive(false);

					if (LevelPrefs.OneFingerEnabled && oftc != null) {
						oftc.MakeSapanGreatAgain();
					} else {
						tc.MakeSapanGreatAgain();
					}

					if (freeBall) {
						Invoke("Restore", 0.6f);
					}
				}
			}

			ready = false;
			Invoke("JustHit", 0.01f);

		}

	}

	void JustHit() {
		ready = true;
	}

	public void Restore() {
		// Each counted hit clears restored, so repeated calls do nothing until the ball hits
		// something again.
		if (!restored && !TargetScript.isGameFinished) {
			gameObject.SetActive(false);
			rb.velocity = Vector2.zero;
			tc.MakeSapanGreatAgain();
			transform.position = beginPosition;
			gameObject.SetActive(true);
			restored = true;
			CancelInvoke("CheckSpeed");
			TargetScript.currentTargetInput = 0;
			TargetScript.firstTargetReady = false;
			trailRend.Clear();
		}
	}

	void CheckSpeed() {
		// Below minSpeed (0.25 by default), the ball is reset 0.6 s later and speed polling stops.
		if (rb.velocity.magnitude < minSpeed) {
			Invoke("Restore", 0.6f);
			CancelInvoke("CheckSpeed");
		}
	}

}
