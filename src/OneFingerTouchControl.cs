/*
 * Drives a one-finger slingshot. Finger 0 pressed on a Touch-tagged area anchors the line,
 * dragging holds the ball at the finger and draws an aim ray, and lifting the finger launches the
 * ball with an impulse. Update is the only entry point, and it steers through shared flags:
 * correctTouch for a valid press, moved for a real drag, sapanIsGreat to restore level pieces on
 * the first drag after a launch, and doPause for a downward swipe that pauses on release.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(AudioSource))]
public class OneFingerTouchControl : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	LineRenderer lineRenderer;
	LineRenderer childLineRenderer;

	Transform ballTf;
	Rigidbody2D ballRb;
	AudioSource audioSource;
	TrailRenderer trailRenderer;
	[HideInInspector]
	public BallCollisionSound bcs;

	Touch[] touch;
	[HideInInspector]
	public GameObject ball;
	[HideInInspector]
	public SpriteRenderer dottedLine;
	[HideInInspector]
	public GameObject touchAreaWarning;

	[HideInInspector]
	public AudioClip releaseSound;
	AudioClip sound;

	[HideInInspector]
	public Color defDottedLineColor;

	[HideInInspector]
	public Transform requiredBlocksTransform;
	bool moved = false;


	float volume = 1f;
	[HideInInspector]
	public float ballForce = 3f;

	bool soundPlaying = false;

	bool sapanIsGreat = true;
	/// <summary>
	/// True only when required blocks are assigned; otherwise requiredBlocks stays null and
	/// MakeSapanGreatAgain skips its block loop.
	/// </summary>
	bool sapanCanBeGreat = false;
	bool correctTouch = false;

	Vector3 touchForcePosition;
	Vector3 lineBeginPos;
	Vector3 lineEndPos;
	Vector3 lineDifference;

	Vector2 hitPosition;


	Block[] requiredBlocks;
	LayerMask defLayer;

	RaycastHit2D touchHit;
	RaycastHit2D targetHit;
	NextLevel levelControl;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		lineRenderer = GetComponent<LineRenderer>();
		childLineRenderer = transform.GetChild(0).GetComponent<LineRenderer>();
		trailRenderer = ball.GetComponent<TrailRenderer>();
		levelControl = GameObject.Find("Canvas").GetComponent<NextLevel>();

		ballTf = ball.transform;
		ballRb = ball.GetComponent<Rigidbody2D>();
		cCollider = ball.GetComponent<CircleCollider2D>();

		audioSource = GetComponent<AudioSource>();
		audioSource.playOnAwake = false;

		// The mask has only the Default layer bit set, so the aim ray ignores every other layer.
		defLayer = 1 << LayerMask.NameToLayer("Default");
		sound = audioSource.clip;

		if (GameObject.Find("GameSound") != null && !Sound.IsOn())
			volume = 0f;

		defDottedLineColor = dottedLine.color;

		if (requiredBlocksTransform) {
			sapanCanBeGreat = true;

			requiredBlocks = new Block[requiredBlocksTransform.childCount];
			for (int i = 0; i < requiredBlocks.Length; i++) {
				requiredBlocks[i] = requiredBlocksTransform.GetChild(i).GetComponent<Block>();
				if (requiredBlocks[i] == null) {
					requiredBlocks[i] = requiredBlocksTransform.GetChild(i).GetChild(0).GetComponent<Block>();
				}
			}
		}
	}

	Vector3 defLocalScale;
	/// <summary>
	/// Awake runs before the first OnEnable, so the full scale is stored before OnEnable halves it.
	/// </summary>
	void Awake()
	{
		defLocalScale = transform.localScale;
	}

	/// <summary>
	/// Plays clicks while the drag keeps changing and stops once the drag vector is within 0.5
	/// units of the one stored on the last pass. The wait is 0.2 divided by how much that gap
	/// changed, clamped to 0.01–0.2 s: a change of 2 gives 0.1 s, a change of 0.5 gives 0.4 clamped
	/// to 0.2, and no change gives infinity, also clamped to 0.2.
	/// </summary>
	IEnumerator SapanSound()
	{
		soundPlaying = true;
		float lastDistance = 0f;

		CancelInvoke("PrepareHaptic");
		float distance;
		while ((distance = Vector3.Distance(lineEndPos - lineBeginPos, lineDifference)) > 0.5f) {
			lineDifference = lineEndPos - lineBeginPos;

			float vol = UnityEngine.Random.Range (0.3f, 0.6f);
			audioSource.PlayOneShot(sound, vol * volume);

			float distanceDiff = Mathf.Abs(lastDistance - distance);
			lastDistance = distance;
			yield return new WaitForSeconds(Mathf.Clamp(0.2f / distanceDiff, 0.01f, 0.2f));
		}
		soundPlaying = false;
		yield return null;
	}

	void PrepareHaptic()
	{
		iOSHapticController.instance.PrepareHapticEngine();
	}

	void TouchBeganOnCorrectTouch()
	{
		transform.position = new Vector2(hitPosition.x, hitPosition.y);

		spriteRenderer.enabled = true;
		dottedLine.color = defDottedLineColor;
		touchAreaWarning.SetActive(false);
		lineBeginPos = transform.position;
		lineRenderer.SetPosition(0, lineBeginPos);
		moved = false;
		lineDifference = Vector3.zero;
		MakeSapanGreatAgain();
		correctTouch = true;
	}

	CircleCollider2D cCollider;
	bool doPause;

	void Update()
	{
		// Only finger id 0 is read; the Stationary and Canceled phases change nothing.
		touch = Input.touches;
		for (int i = 0; i < touch.Length; i++) {
			if (touch[i].fingerId == 0) {

				hitPosition = Camera.main.ScreenToWorldPoint(touch[i].position);
				touchHit = Physics2D.Raycast(hitPosition, hitPosition);
				switch (touch[i].phase) {
					case TouchPhase.Began:
						if (touchHit && touchHit.transform.CompareTag("Touch")) {
							TouchBeganOnCorrectTouch();
						} else {
							correctTouch = false;
							spriteRenderer.enabled = false;
							lineRenderer.enabled = false;
							childLineRenderer.enabled = false;
							lineDifference = Vector3.zero;
							// A kinematic ball is still being held, so a press outside the area
							// withdraws it; a flying ball keeps moving and only the dotted line
							// takes the warning color.
							if (ballRb.isKinematic) {
								ball.SetActive(false);
								TouchControl.ballReleased = false;
							} else {
								dottedLine.color = new Color(255, 0, 0, 255);
							}
						}
						doPause = false;
						break;
					case TouchPhase.Moved:
						if (correctTouch) {
							touchForcePosition = Camera.main.ScreenToWorldPoint(touch[i].position);
							lineEndPos = new Vector3(touchForcePosition.x, touchForcePosition.y, -4f);
							lineRenderer.SetPosition(1, lineEndPos);

							dottedLine.color = defDottedLineColor;

							touchAreaWarning.SetActive(false);
							spriteRenderer.enabled = true;
							TouchControl.ballReleased = false;
							ballRb.isKinematic = true;
							ballRb.velocity = Vector2.zero;

							bcs.hitCount = 0;
							cCollider.isTrigger = true;
							ballTf.position = (Vector2)lineEndPos;

							lineRenderer.enabled = true;
							ball.SetActive(true);
							trailRenderer.enabled = false;
							moved = true;
							if (!soundPlaying)
								StartCoroutine("SapanSound");


							// The aim ray runs from the anchor, opposite the drag, for up to 50
							// units: dragging to (-1,-2) from an anchor at the origin aims toward
							// (1,2).
							targetHit = Physics2D.Raycast(lineBeginPos, lineBeginPos - lineEndPos, 50f, defLayer);
							childLineRenderer.SetPosition(0, lineBeginPos);
							childLineRenderer.SetPosition(1, targetHit.point);
							childLineRenderer.enabled = true;


							if (!sapanIsGreat) {
								sapanIsGreat = true;
								MakeSapanGreatAgain();
							}


							doPause = false;
						} else {
							if (touchHit && touchHit.transform.CompareTag("Touch")) {
								TouchBeganOnCorrectTouch();
							} else {
								dottedLine.color = new Color(255, 0, 0, 255);
								Vector2 delta = touch[i].deltaPosition;
								// A purely vertical move (x of 0) gives an infinite slope that
								// still counts as steep; no movement at all gives NaN and fails
								// the test.
								float swipeSlope = Mathf.Abs(delta.y / delta.x);
								// A steep downward swipe arms a pause for release. Otherwise the
								// warning shows on the side away from the finger: local x 217 when
								// the finger is at or left of world x 0.
								if (swipeSlope > 1f && delta.y < -1f) {
									touchAreaWarning.SetActive(false);
									doPause = true;
								} else {
									if (hitPosition.x <= 0f) {
										touchAreaWarning.transform.localPosition = new Vector3(217f, touchAreaWarning.transform.localPosition.y, 0f);
										touchAreaWarning.SetActive(true);
									} else {
										touchAreaWarning.transform.localPosition = new Vector3(-217f, touchAreaWarning.transform.localPosition.y, 0f);
										touchAreaWarning.SetActive(true);
									}
									doPause = false;
								}
							}
						}
						break;
					case TouchPhase.Ended:
						if (correctTouch) {
							lineRenderer.enabled = false;
							childLineRenderer.enabled = false;
							spriteRenderer.enabled = false;
							ballRb.isKinematic = false;
							if (moved)
								AddForceToBall();
							moved = false;
							lineDifference = Vector3.zero;
							sapanIsGreat = false;
						} else {
							dottedLine.color = defDottedLineColor;
							touchAreaWarning.SetActive(false);
						}

						if (doPause) {
							levelControl.Pause();
						}

						correctTouch = false;
						break;
				}
			}
		}
	}

	/// <summary>
	/// Resets the level for a new shot unless the game is over. Each required block is re-enabled
	/// and gets StopLevelLoadAnimInvoke, and every OtherBall-tagged object is restored when
	/// requiredTargetInput is non-zero.
	/// </summary>
	public void MakeSapanGreatAgain()
	{
		if (TargetScript.isGameFinished)
			return;
		if (sapanCanBeGreat) {
			for (int i = 0; i < requiredBlocks.Length; i++) {
				requiredBlocks[i].EnableBlock();
				requiredBlocks[i].StopLevelLoadAnimInvoke();
			}
		}

		if (TargetScript.requiredTargetInput != 0) {
			GameObject[] otherBalls = GameObject.FindGameObjectsWithTag("OtherBall");
			for (int i = 0; i < otherBalls.Length; i++) {
				otherBalls[i].GetComponent<BallCollisionSound>().Restore();
			}
		}
	}

	/// <summary>
	/// The impulse is anchor minus finger, times ballForce: anchor (0,0), finger (-1,-2) and force
	/// 3 give (3,6), pointing opposite the pull and growing with its length. ballReleased turns
	/// true 0.1 s later, and the collider turns solid 0.2 s after that.
	/// </summary>
	void AddForceToBall()
	{
		Vector3 difference = lineBeginPos - lineEndPos;
		ballRb.AddForce(new Vector2(difference.x * ballForce, difference.y * ballForce), ForceMode2D.Impulse);
		audioSource.PlayOneShot(releaseSound, 1f * volume);
		trailRenderer.Clear();
		trailRenderer.enabled = true;
		Invoke("BallReleased", 0.1f);
	}

	void BallReleased()
	{
		TouchControl.ballReleased = true;
		Invoke("ColliderEnable", 0.2f);
	}

	void ColliderEnable()
	{
		cCollider.isTrigger = false;
	}

	void OnEnable()
	{
		transform.localScale = defLocalScale / 2f;
	}

	void OnDisable()
	{
		transform.localScale = defLocalScale;
	}
}
