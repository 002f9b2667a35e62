using UnityEngine;
public class Block : MonoBehaviour {

    //Blokların SPAWN sırasını sağlayacak
    public static int Order = 0;

    Animation anim;
    AnimationClip destroy;
    AnimationClip comeBack;
    AnimationClip imHere;

    [SerializeField] string requiredTag;
    [SerializeField] string HitAnim = "BoxHit";
    [SerializeField] string HitReverseAnim = "BoxHitReverse";
    [SerializeField] string WarningAnim = "BoxLeft";

    Collider2D coll2D;

    CameraShake camShake;

    void Awake() {
        // The block starts disabled and invisible until its staggered Activate call.
        enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;

        coll2D = GetComponent<Collider2D>();
        anim = GetComponent<Animation>();
        destroy = anim.GetClip(HitAnim);
        comeBack = anim.GetClip(HitReverseAnim);
        imHere = anim.GetClip(WarningAnim);

        // An empty requiredTag falls back to the tag set on the Target object.
        if (requiredTag == string.Empty) {
            requiredTag = GameObject.Find("Target").GetComponent<TargetScript>().requiredTag;
        }

        // Appearances are staggered 0.16 s apart by Order. For example, Order 3 activates at 0.48
        // s. Start runs when the block is first enabled, after every Awake of its level, and sets
        // Order back to 0 for the next level.
        Invoke("Activate", 0.16f * Order);
        Order++;
    }

    public void StopLevelLoadAnimInvoke() {
        // Cancels every pending Invoke on this block, including Activate and UncheckStatic.
        CancelInvoke();
    }

    // Use this for initialization
    void Start () {
        if (GetComponent<Rigidbody2D>() == null) {
            Invoke("UncheckStatic", 0.2f);
        }

        Order = 0;

        camShake = Camera.main.GetComponent<CameraShake>();
    }

    void Activate() {
        enabled = true;

        anim.clip = comeBack;
        anim.Play ();
    }

    void UncheckStatic() {
        gameObject.isStatic = false;
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.CompareTag(requiredTag)) {
            anim.clip = destroy;
            anim.Play ();

            camShake.Shake();
        }
    }

    public void EnableBlock() {
        enabled = true;
    }

    void OnEnable() {
        anim.clip = comeBack;
        anim.Play();
        coll2D.enabled = true;
    }

    void OnDisable() {
        // coll2D is assigned only after Awake sets enabled to false, so it can still be null here.
        if (coll2D != null) {
            coll2D.enabled = false;
        } 
    }

    public void Warn() {
        anim.clip = imHere;
        anim.Play();  
    }
}
