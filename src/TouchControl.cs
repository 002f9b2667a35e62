/*
 * Runs a two-finger slingshot. One finger, held on an object tagged Touch, sets the anchor that
 * this object follows, and the other drags the ball; lifting the drag finger launches the ball
 * along the line from the drag point to the anchor. Update reads every touch each frame, sets the
 * locked and readyToSend flags, and updates both line renderers and the warnings. It queues
 * delayed steps through Invoke, and LastStepOfUpdate, JustReleased, BallReleased and
 * ColliderEnable then finish or cancel the launch. Awake hands its references to
 * OneFingerTouchControl when one is present and disables itself when one-finger mode is on.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class TouchControl : MonoBehaviour
{
    #region GAMEOBJECT
    /// <summary>
    /// Static, so other scripts can read it without a reference; a drag's Began sets it to false,
    /// and BallReleased sets it true 0.1 s after launch.
    /// </summary>
    public static bool ballReleased;

    private SpriteRenderer spriteRenderer;

    private LineRenderer lineRenderer;
    /// <summary>
    /// Draws the aim line from the anchor to the raycast hit, while lineRenderer draws from the
    /// anchor to the drag point.
    /// </summary>
    private LineRenderer childLineRenderer;

    private Transform ballTf;
    private Transform selfTf;

    private Rigidbody2D ballRb;

    private AudioSource audioSource;
    private TrailRenderer trailRenderer;

    private BallCollisionSound bcs;

    private OneFingerTouchControl oneFingerTouchControl;

    private Touch[] touch;

    private GameObject ball;
    [SerializeField] public SpriteRenderer dottedLine;
    [HideInInspector] public GameObject touchAreaWarning;

    private AudioClip sound;
    [SerializeField] private AudioClip releaseSound;
    #endregion

    /// <summary>
    /// Time and world position of the anchor finger's last on-area Began, compared with the drag
    /// finger's Began to decide whether the finger roles swap.
    /// </summary>
    private float id0beginTime, id1beginTime;
    private Vector3 id0beginPos;
    /// <summary>
    /// Finger id that acts as anchor: 0 by default, 1 after a swap.
    /// </summary>
    private int targetFinger;

    /// <summary>
    /// Default roles are finger 0 to aim and finger 1 to pull. The pull finger's Began may swap them,
    /// and they are restored whenever no touch is down.
    /// </summary>
    private int dirFinger = 1;

    /// <summary>
    /// Color the dotted line returns to after a warning recolors it.
    /// </summary>
    [HideInInspector] public Color defDottedLineColor;

    /// <summary>
    /// A launch happens only if locked and readyToSend are both true when LastStepOfUpdate runs.
    /// locked tracks the anchor finger being held on the Touch area. readyToSend is set by that
    /// finger's Began, Moved or Ended there, and cleared by JustReleased or a launch.
    /// </summary>
    private bool locked, soundPlaying, readyToSend;

    /// <summary>
    /// True only when a Required object exists, letting MakeSapanGreatAgain skip requiredBlocks
    /// otherwise.
    /// </summary>
    private bool checkBlocks;

    private Vector3 touchForcePosition, lineBeginPos, lineEndPos, lineDifference;
    private Vector2 hitPosition;

    private Transform requiredBlocksTransform;
    private Block[] requiredBlocks;

    /// <summary>
    /// Multiplies every clip this script plays; 0 mutes them when the game sound setting is off.
    /// </summary>
    private float volume = 1;

    /// <summary>
    /// Impulse per world unit of pull; Awake also copies it to OneFingerTouchControl.
    /// </summary>
    [SerializeField]
    private float ballForce = 3f;

    private LayerMask defLayer;
    private RaycastHit2D touchHit, targetHit;
    private CircleCollider2D cCollider;

    /// <summary>
    /// A steep downward swipe outside the Touch area sets this, and that swipe's Ended then pauses
    /// the game.
    /// </summary>
    private bool doPause;

    private void Awake()
    {
        // The ball is the object tagged Player, and every ball component below comes from it, so
        // it must exist when Awake runs.
        ball = GameObject.FindGameObjectWithTag("Player");
        spriteRenderer = GetComponent<SpriteRenderer>();

        lineRenderer = GetComponent<LineRenderer>();
        childLineRenderer = transform.GetChild(0).GetComponent<LineRenderer>();

        trailRenderer = ball.GetComponent<TrailRenderer>();

        selfTf = transform;
        ballTf = ball.transform;

        ballRb = ball.GetComponent<Rigidbody2D>();
        cCollider = ball.GetComponent<CircleCollider2D>();

        bcs = ballTf.GetComponent<BallCollisionSound>();

        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;

        // NameToLayer returns a layer index; the shift turns it into a one-bit mask, e.g. index 0
        // gives mask 1.
        defLayer = 1 << LayerMask.NameToLayer("Default");

        sound = audioSource.clip;

        defDottedLineColor = dottedLine.color;

        requiredBlocksTransform = (GameObject.Find("Required") == null) ? null : GameObject.Find("Required").transform;
        if (requiredBlocksTransform != null)
        {
            requiredBlocks = new Block[requiredBlocksTransform.childCount];
            // Each required block is the Block on a child of Required, or else the Block on that
            // child's first child.
            for (int i = 0; i < requiredBlocks.Length; i++)
            {
                requiredBlocks[i] = requiredBlocksTransform.GetChild(i).GetComponent<Block>();
                if (requiredBlocks[i] == null)
                {
                    requiredBlocks[i] = requiredBlocksTransform.GetChild(i).GetChild(0).GetComponent<Block>();
                }
            }
            checkBlocks = true;
        }

        touchAreaWarning = GameObject.Find("Warning").transform.GetChild(0).gameObject;

        // Volume stays 1 when no GameSound object exists.
        if (GameObject.Find("GameSound") != null)
        {
            if (Sound.IsOn() == false)
            {
                volume = 0;
            }
        }

        // Shares the same ball, UI and settings with the one-finger controller; only one of the
        // two controllers is left enabled.
        if (GetComponent<OneFingerTouchControl>() != null)
        {
            oneFingerTouchControl = GetComponent<OneFingerTouchControl>();
            oneFingerTouchControl.enabled = false;
            oneFingerTouchControl.ball = ball;
            oneFingerTouchControl.dottedLine = dottedLine;
            oneFingerTouchControl.touchAreaWarning = touchAreaWarning;
            oneFingerTouchControl.ballForce = ballForce;
            oneFingerTouchControl.releaseSound = releaseSound;
            oneFingerTouchControl.requiredBlocksTransform = requiredBlocksTransform;
            oneFingerTouchControl.bcs = bcs;

            if (LevelPrefs.OneFingerEnabled == true)
            {
                oneFingerTouchControl.enabled = true;
                this.enabled = false;
            }
        }
        else
        {
            LevelPrefs.TwoFingerEnable();
        }
    }

    /// <summary>
    /// Plays stretch clicks while the band keeps moving. Each pass compares the current pull vector
    /// with the one recorded on the last pass, and stops once they differ by 0.5 units or less. It
    /// then clears soundPlaying so that Update can start it again.
    /// </summary>
    private IEnumerator SapanSound()
    {
        soundPlaying = true;
        float distance;
        float lastDistance = 0;
        CancelInvoke("PrepareHaptic");

        while ((distance = Vector3.Distance(lineEndPos - lineBeginPos, lineDifference)) > 0.5f)
        {
            lineDifference = lineEndPos - lineBeginPos;

            float vol = Random.Range(0.3f, 0.6f);
            audioSource.PlayOneShot(sound, vol * volume);

            float distanceDiff = Mathf.Abs(lastDistance - distance);
            lastDistance = distance;
            // The wait shrinks as the change grows. On the first pass lastDistance is 0, so a
            // distance of 4 waits 0.2/4 = 0.05 s. A change of 0 divides to infinity and clamps to
            // 0.2 s.
            yield return new WaitForSeconds(Mathf.Clamp(0.2f / distanceDiff, 0.01f, 0.2f));
        }

        soundPlaying = false;
        yield return null;
    }

    private void PrepareHaptic()
    {
        iOSHapticController.instance.PrepareHapticEngine();
    }

    private void CalculateRay()
    {
        // Casts from the anchor away from the drag point, which is the launch direction, up to 50
        // units on the Default layer, and ends the aim line at the hit point.
        targetHit = Physics2D.Raycast(lineBeginPos, lineBeginPos - lineEndPos, 50, defLayer);

        childLineRenderer.SetPosition(0, lineBeginPos);
        childLineRenderer.SetPosition(1, targetHit.point);
    }

    private void SetSapanLine()
    {
        lineRenderer.SetPosition(0, lineBeginPos);
        lineRenderer.SetPosition(1, lineEndPos);
    }

    private void TouchBeganOnCorrectTouch()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        CalculateRay();

        touch = Input.touches;
        for (int i = 0; i < touch.Length; i++)
        {
            // Anchor finger: its world position moves this object and becomes lineBeginPos,
            // whether or not it is on the Touch area.
            if (touch[i].fingerId == targetFinger)
            {
                hitPosition = Camera.main.ScreenToWorldPoint(touch[i].position);

                touchHit = Physics2D.Raycast(hitPosition, hitPosition);

                lineBeginPos = new Vector2(hitPosition.x, hitPosition.y);
                selfTf.position = lineBeginPos;

                // The finger counts as anchoring only while over a collider tagged Touch.
                if (touchHit && touchHit.transform.CompareTag("Touch"))
                {
                    switch (touch[i].phase)
                    {
                        case TouchPhase.Began:
                            spriteRenderer.enabled = true;
                            // A kinematic ball means a drag is in progress, so the ball and the
                            // band are shown again.
                            if (ballRb.isKinematic)
                            {
                                ball.SetActive(true);
                                lineRenderer.enabled = true;
                                trailRenderer.enabled = false;
                            }

                            locked = true;
                            id0beginTime = Time.time;
                            id0beginPos = hitPosition;
                            readyToSend = true;

                            break;
                        case TouchPhase.Stationary:
                            spriteRenderer.enabled = true;
                            if (ballRb.isKinematic)
                            {
                                ball.SetActive(true);
                                lineRenderer.enabled = true;
                                childLineRenderer.enabled = true;
                                trailRenderer.enabled = false;
                            }

                            dottedLine.color = defDottedLineColor;
                            touchAreaWarning.SetActive(false);

                            locked = true;

                            break;
                        case TouchPhase.Moved:
                            locked = true;
                            readyToSend = true;
                            break;
                        case TouchPhase.Ended:
                            readyToSend = true;
                            dottedLine.color = defDottedLineColor;
                            touchAreaWarning.SetActive(false);

                            spriteRenderer.enabled = false;
                            lineRenderer.enabled = false;
                            childLineRenderer.enabled = false;

                            // readyToSend stays true for 0.2 s after the anchor lifts, so
                            // releasing the drag finger within that window still launches.
                            CancelInvoke("JustReleased");
                            Invoke("JustReleased", 0.2f);

                            if (ballRb.isKinematic)
                            {
                                ball.SetActive(false);
                            }

                            break;
                    }
                    doPause = false;
                }
                else
                {
                    spriteRenderer.enabled = false;
                    lineRenderer.enabled = false;
                    childLineRenderer.enabled = false;

                    locked = false;

                    if (ballRb.isKinematic)
                    {
                        ball.SetActive(false);
                    }

                    // A single moving touch outside the area, with no recent anchor input, is read
                    // as a swipe.
                    if (readyToSend == false && touch.Length == 1 && touch[i].phase == TouchPhase.Moved)
                    {
                        dottedLine.color = new Color(255, 0, 0, 255);
                        Vector2 direction = touch[i].deltaPosition;

                        // A swipe steeper than 45 degrees and heading down pauses. For example,
                        // delta (2, -10) gives slope 5 and pauses, while (10, -2) gives 0.2 and
                        // shows the warning instead.
                        float swipeSlope = Mathf.Abs(direction.y / direction.x);

                        if (swipeSlope > 1 && direction.y < -1)
                        {
                            doPause = true;
                        }
                        else
                        {
                            // The warning appears on the half opposite the touch: a touch at x <=
                            // 0 puts it at local x 217, any other at -217.
                            if (hitPosition.x <= 0)
                            {
                                touchAreaWarning.transform.localPosition = new Vector3(217, touchAreaWarning.transform.localPosition.y);
                                touchAreaWarning.SetActive(true);
                            }
                            else
                            {
                                touchAreaWarning.transform.localPosition = new Vector3(-217, touchAreaWarning.transform.localPosition.y);
                                touchAreaWarning.SetActive(true);
                            }

                            doPause = false;
                        }
                    }
                    else if (touch[i].phase == TouchPhase.Ended)
                    {
                        touchAreaWarning.SetActive(false);
                        dottedLine.color = defDottedLineColor;

                        // The pause fires when the swipe is released, through NextLevel on the
                        // Canvas object.
                        if (doPause == true)
                        {
                            GameObject.Find("Canvas").GetComponent<NextLevel>().Pause();
                        }
                    }
                    else
                    {
                        if (touchAreaWarning.activeSelf == false && touch[i].phase == TouchPhase.Stationary)
                        {
                            if (hitPosition.x <= 0)
                            {
                                touchAreaWarning.transform.localPosition = new Vector3(217, touchAreaWarning.transform.localPosition.y);
                                touchAreaWarning.SetActive(true);
                            }
                            else
                            {
                                touchAreaWarning.transform.localPosition = new Vector3(-217, touchAreaWarning.transform.localPosition.y);
                                touchAreaWarning.SetActive(true);
                            }
                        }

                        dottedLine.color = new Color(255, 0, 0, 255);
                        doPause = false;
                    }
                }
            }
            else
            {
                // Drag finger: the ball follows it, and its position becomes lineEndPos at z -4.
                if (touch[i].fingerId == dirFinger)
                {
                    touchForcePosition = Camera.main.ScreenToWorldPoint(touch[i].position);

                    lineEndPos = new Vector3(touchForcePosition.x, touchForcePosition.y, -4);

                    ballTf.position = new Vector2(touchForcePosition.x, touchForcePosition.y);

                    switch (touch[i].phase)
                    {
                        case TouchPhase.Began:
                            // While dragged, the ball is kinematic, stopped and a trigger, so it
                            // moves with the finger without colliding.
                            ballRb.isKinematic = true;
                            ballRb.velocity = Vector3.zero;

                            cCollider.isTrigger = true;

                            bcs.hitCount = 0;

                            trailRenderer.enabled = false;

                            if (spriteRenderer.enabled)
                            {
                                lineRenderer.enabled = true;
                                childLineRenderer.enabled = true;
                                ball.SetActive(true);
                            }

                            id1beginTime = Time.time;

                            // A swap needs the drag finger to land within 0.1 s of the anchor and
                            // above it; the lower finger then drags. For example, an anchor at t
                            // 1.00, y -2 and a drag at t 1.05, y 1 swap the roles.
                            if (id1beginTime - id0beginTime < 0.1f)
                            {
                                if (id0beginPos.y < touchForcePosition.y)
                                {
                                    dirFinger = 0;
                                    targetFinger = 1;
                                }
                            }

                            // Resets the sound baseline so SapanSound measures the stretch from
                            // this drag.
                            lineDifference = Vector3.zero;

                            MakeSapanGreatAgain();

                            ballReleased = false;

                            break;
                        case TouchPhase.Stationary:
                            if (spriteRenderer.enabled)
                            {
                                lineRenderer.enabled = true;
                                childLineRenderer.enabled = true;
                                ball.SetActive(true);
                            }

                            break;
                        case TouchPhase.Ended:
                            // The launch decision waits 0.01 s for LastStepOfUpdate, which reads
                            // the flags as they are at that time.
                            Invoke("LastStepOfUpdate", 0.01f);
                            break;
                    }
                }
            }
        }

        if (touch.Length == 0)
        {
            dirFinger = 1;
            targetFinger = 0;
            CancelInvoke("JustReleased");
            // Cancelling first keeps just one pending JustReleased, even though this branch runs
            // on every touchless frame.
            Invoke("JustReleased", 0.01f);
        }
        else
        {
            CalculateRay();
            SetSapanLine();
            if (!soundPlaying && lineRenderer.enabled)
            {
                StartCoroutine("SapanSound");
            }
        }
    }

    private void LastStepOfUpdate()
    {
        lineRenderer.enabled = false;
        childLineRenderer.enabled = false;
        ballRb.isKinematic = false;
        // Fires only if the anchor still counts as held and ready; otherwise the now non-kinematic
        // ball is hidden.
        if (locked == true && readyToSend == true)
        {
            AddForceToBall();
        }
        else
        {
            ball.SetActive(false);
        }

        lineDifference = Vector3.zero;
    }

    /// <summary>
    /// Resets the level for a new shot unless the game has finished. It re-enables every required
    /// block and, when TargetScript.requiredTargetInput is nonzero, restores each object tagged
    /// OtherBall.
    /// </summary>
    public void MakeSapanGreatAgain()
    {
        if (TargetScript.isGameFinished)
        {
            return;
        }

        if (checkBlocks)
        {
            for (int i = 0; i < requiredBlocks.Length; i++)
            {
                requiredBlocks[i].EnableBlock();
                requiredBlocks[i].StopLevelLoadAnimInvoke();
            }
        }

        if (TargetScript.requiredTargetInput != 0)
        {
            GameObject[] otherBalls = GameObject.FindGameObjectsWithTag("OtherBall");
            for (int i = 0; i < otherBalls.Length; i++)
            {
                otherBalls[i].GetComponent<BallCollisionSound>().Restore();
            }
        }
    }

    private void AddForceToBall()
    {
        ball.SetActive(true);

        // Clearing both flags first stops a later LastStepOfUpdate from firing again for the same
        // drag.
        locked = false;
        readyToSend = false;

        Invoke("BallReleased", 0.1f);

        
        // The impulse is the pull vector times ballForce: anchor (0,0), drag point (-2,-1) and
        // ballForce 3 give (6,3).
        Vector2 direction = lineBeginPos - lineEndPos;
        ballRb.AddForce(new Vector2(direction.x * ballForce, direction.y * ballForce), ForceMode2D.Impulse);

        audioSource.PlayOneShot(releaseSound, 1f * volume);
        // Clearing before enabling keeps the dragged path out of the trail.
        trailRenderer.Clear();
        trailRenderer.enabled = true;
    }

    private void BallReleased()
    {
        ballReleased = true;
        // The collider stays a trigger until 0.3 s after launch in total: 0.1 s before this call
        // plus 0.2 s more.
        Invoke("ColliderEnable", 0.2f);
    }

    private void ColliderEnable()
    {
        cCollider.isTrigger = false;
    }

    private void JustReleased()
    {
        readyToSend = false;
    }
}
