/*
 * Moves a non-kinematic ball by movementDirection each frame and mirrors that direction off the
 * surface at the first contact point. The direction is static, so all instances share it.
 */
using UnityEngine;

public class BallMovement : MonoBehaviour {
    public static Vector3 movementDirection; // topun gideceği tarafı push ile belirtiyoruz
    Rigidbody2D rb;
    Transform tf;
    void Start () {
        rb = GetComponent<Rigidbody2D>();
        tf = transform;
    }

    void Update () {
        if (!rb.isKinematic) {
            rb.MovePosition(tf.position + movementDirection);
        }
    }

    void OnCollisionEnter2D(Collision2D coll) {
        movementDirection = Vector3.Reflect(movementDirection, coll.contacts[0].normal);
    }
}
