/*
 * A block that, when hit by an object carrying the required tag, fades out while growing and then
 * deactivates itself. If the shared recentlyRecovered flag is set during the fade, it restores
 * instead. Re-enabling the block lerps its color and scale back to the values captured in Awake.
 * Warn pulses the scale up and back down with the collider off, then calls TouchControl 0.3s
 * later. Each animation loop is capped by a delayed MakeItSure invoke that sets iWantToBeSure, and
 * the loop breaks once that flag is set.
 */
using UnityEngine;
using System.Collections;

public class OldBlock : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by every block. Each destroy clears it, and it is checked
    /// once that block's fade ends.
    /// </summary>
    public static bool recentlyRecovered = false;

    [SerializeField]
    string requiredTag;
    Transform tf;
    SpriteRenderer sr;
    /// <summary>
    /// Captured once in Awake and used as the target by both the restore and the pulse.
    /// </summary>
    Vector3 defaultScale;
    Color defaultColor;
    Collider2D coll2D;
    TouchControl touchControl;
    bool destroying = false;
    bool iWantToBeSure = false; //if for some reason block still won't stop size changing then this will be true

    [SerializeField]
    bool moving = false; //moving blocks shouldn't restore their size after disapearing
    [SerializeField]
    float colorFadeSpeed = 0.2f, //how fast will block destroy
        sizeFadeSpeed = 0.01f;

    void Awake ()
    {
        tf = transform;
        sr = tf.GetComponent<SpriteRenderer>();
        coll2D = tf.GetComponent<Collider2D>();
        touchControl = GameObject.Find("Touch Control").GetComponent<TouchControl>();
        defaultScale = tf.localScale;
        defaultColor = sr.color;
        // An empty serialized tag falls back to the tag held by the "Target" object's
        // TargetScript.
        if (requiredTag == string.Empty)
        {
            requiredTag = GameObject.Find("Target").GetComponent<TargetScript>().requiredTag;
        }
    }

    void Start()
    {
        // Having a MovingBlock component forces moving on, whatever the inspector says.
        if (GetComponent<MovingBlock>() != null)
        {
            moving = true;
        }
    }

    //start destroying block
    void OnCollisionEnter2D (Collision2D coll)
    {
	    // The destroying guard stops a second hit from starting a parallel destroy coroutine.
	    if (coll.gameObject.CompareTag(requiredTag) && !destroying)
        {
            StartCoroutine("DestroySlowlyButPainful");
        }
    }

    //if a block is reenabled then start a coroutine that restores its color and size
    void OnEnable ()
    {
        // Stops any destroy or pulse that is still running, so it cannot fight the restore.
        StopAllCoroutines();
        StartCoroutine("OkIMissYouComeBackHere");
    }

    public void Warn()
    {
    	StartCoroutine("CmonImHerePleaseDontForgetMe");
    }

    void MakeItSure()
    {
        iWantToBeSure = true;
    }

    //start destroy
    IEnumerator DestroySlowlyButPainful ()
    {
        destroying = true;
        // Cancels a pending restore and restarts the 1.5s timeout, so the fade loop cannot run
        // forever.
        StopCoroutine("OkIMissYouComeBackHere");
        CancelInvoke("MakeItSure");
        iWantToBeSure = false;
        Invoke("MakeItSure", 1.5f);
        recentlyRecovered = false;
        coll2D.enabled = false;
        // Example with alpha 1 and colorFadeSpeed 0.2: alpha goes 0.8, 0.6, 0.4, 0.2, about 0, so
        // the loop takes five 0.02s steps. Scale grows by sizeFadeSpeed on each step.
        while (sr.color.a > 0.1f)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a - colorFadeSpeed);
            tf.localScale = new Vector3(tf.localScale.x + sizeFadeSpeed, tf.localScale.y + sizeFadeSpeed, tf.localScale.z + sizeFadeSpeed);
            yield return new WaitForSeconds(0.02f);
            if (iWantToBeSure)
            {
                break;
            }
        }
        // Alpha is forced to 0 whether the loop finished or the timeout broke it.
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
        if (recentlyRecovered)
        {
            StartCoroutine("OkIMissYouComeBackHere");
        }
        else
        {
            // Deactivating means the next SetActive(true) runs OnEnable, which restores the block.
            gameObject.SetActive(false);
        }
        destroying = false;
    }

    //return it on its place
    IEnumerator OkIMissYouComeBackHere()
    {
        // Moving blocks skip the animation and snap straight to their default values below.
        if (!moving)
        {
            coll2D.enabled = true;
            CancelInvoke("MakeItSure");
            iWantToBeSure = false;
            Invoke("MakeItSure", 1.5f);
            while (Vector3.Distance(tf.localScale, defaultScale) > 0.01f)
            {
                // Eases by a factor of deltaTime*6 per step until scale is within 0.01 of its
                // default or 1.5s pass.
                sr.color = Color.Lerp(sr.color, defaultColor, Time.deltaTime * 6);
                tf.localScale = Vector3.Lerp(tf.localScale, defaultScale, Time.deltaTime * 6);
                yield return new WaitForSeconds(0.02f);
                if (iWantToBeSure)
                {
                    break;
                }
            }
        }
        sr.color = defaultColor;
        tf.localScale = defaultScale;
        coll2D.enabled = true;
    }

    //size up -> size down -> size normal to show to player that its still here
    IEnumerator CmonImHerePleaseDontForgetMe ()
    {
        coll2D.enabled = false;
        CancelInvoke("MakeItSure");
        iWantToBeSure = false;
        Invoke("MakeItSure", 0.8f);
        // Speed starts at a tenth of sizeFadeSpeed and grows by sizeFadeSpeed/16 per step until
        // the scale is 0.1 from its default.
        float speed = sizeFadeSpeed / 10;
        while (Vector3.Distance(tf.localScale, defaultScale) < 0.1f)
        {
            tf.localScale = new Vector3(tf.localScale.x + speed, tf.localScale.y + speed, tf.localScale.z + speed);
            speed += sizeFadeSpeed / 16;
            yield return new WaitForSeconds(0.02f);
            if (iWantToBeSure)
            {
                break;
            }
        }
        // Resets the 0.8s timeout for the shrink phase, where speed decreases on each step.
        CancelInvoke("MakeItSure");
        iWantToBeSure = false;
        Invoke("MakeItSure", 0.8f);
        while (Vector3.Distance(tf.localScale, defaultScale) > 0.005f)
        {
            tf.localScale = new Vector3(tf.localScale.x - speed, tf.localScale.y - speed, tf.localScale.z - speed);
            speed -= sizeFadeSpeed / 16;
            yield return new WaitForSeconds(0.02f);
            if (iWantToBeSure)
            {
                break;
            }
        }
        tf.localScale = defaultScale;
        coll2D.enabled = true;
        Invoke("MakeSapanGreatAgainRef", 0.3f);
    }

    //makes sapan great again
    void MakeSapanGreatAgainRef ()
    {
        // With no argument, this cancels every pending invoke on this behaviour, MakeItSure
        // included.
        CancelInvoke();
        touchControl.MakeSapanGreatAgain();
    }
}
