/*
 * Turns a position-frozen 2D block in a cycle. A timer raises a flag every nextHitTime seconds,
 * Update turns that flag into a torque impulse, and once the block has swung more than hitAngle
 * from its starting angle it is stopped and eased back. Reverting takes priority, so a hit that
 * comes due mid-return waits.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class HittingBlock : MonoBehaviour
{

    [SerializeField]
    float hitSpeed;
    [SerializeField]
    float hitAngle;
    [SerializeField]
    float nextHitTime;

    Rigidbody2D rb;
    Transform tf; 
    float defaultAngle;
    bool ready;

    bool revertAngle;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        rb.constraints = RigidbodyConstraints2D.FreezePosition;
        rb.mass = 999;
        rb.centerOfMass = new Vector2(0, 0);
        
        tf = transform;
        defaultAngle = tf.localEulerAngles.z;

        // The inspector value is scaled once here, so 5 becomes an impulse of 50.
        hitSpeed *= 10;

        InvokeRepeating("MakeReady", nextHitTime, nextHitTime);

        Invoke("UncheckStatic", 0.2f);

    }

    void UncheckStatic()
    {
        gameObject.isStatic = false;
    }

    void MakeReady()
    {
        ready = true;
    }

    void Update()
    {

        if (revertAngle)
        {
            // The lerp fraction is 10/nextHitTime per second. With nextHitTime 2 at 60 fps, each
            // frame closes about 8% of the remaining angle.
            rb.MoveRotation(Mathf.LerpAngle(tf.eulerAngles.z, defaultAngle, (10/nextHitTime)*Time.deltaTime));
            // Within 0.2 degrees, the block snaps to its default angle so the easing ends instead
            // of creeping forever.
            if (Mathf.Abs(Mathf.DeltaAngle(tf.eulerAngles.z, defaultAngle)) < 0.2f)
            {
                rb.MoveRotation(defaultAngle);
                revertAngle = false;
            }
        }
        else if (ready)
        {
            ready = false;
            rb.AddTorque(hitSpeed, ForceMode2D.Impulse);
        }
        else if (Mathf.Abs(Mathf.DeltaAngle(defaultAngle, tf.eulerAngles.z)) > hitAngle)
        {
            rb.angularVelocity = 0;
            revertAngle = true;
        }

    }

}
