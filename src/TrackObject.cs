/*
 * Keeps this kinematic body at its starting offset from target each frame: if target moves 2 units
 * right, so does this body.
 */
using UnityEngine;

public class TrackObject : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D target;

    private Rigidbody2D rb;

    private Vector2 offset;

    void Start()
    {
        gameObject.isStatic = false;
        rb = GetComponent<Rigidbody2D>();
        rb.isKinematic = true;
        rb.simulated = true;
        offset = this.target.position - rb.position;
    }
    

    void Update()
    {
        rb.MovePosition(target.position - offset);
    }
}
