/*
 * Teleports the Player-tagged ball. On entering this trigger, the ball is hidden and frozen, moved
 * to the matching spot at the exit portal, and given its velocity turned to the exit's
 * orientation. Physics resumes 0.1 s later, the sprite 0.02 s after that, and the trail 0.1 s
 * after physics resumes.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
	Transform portalPivot;
	[SerializeField]Transform portalOut;
	Rigidbody2D ballRB;
	Transform ballTransform;

	[SerializeField]bool invertX = true;
	[SerializeField]bool invertY = false;

	AudioSource audioSource;

	Transform self;
	Vector2 offset;
	TrailRenderer trail;
	SpriteRenderer sr;
	float outRotation;
	float inRotation;
	Vector2 velocity;
	Transform portalPoint;

	void Awake()
	{
		ballRB = GameObject.FindWithTag("Player").GetComponent<Rigidbody2D>();
	}

	void Start()
	{
		self = transform;
		ballTransform = ballRB.transform;

		trail = ballTransform.GetComponent<TrailRenderer>();
		sr = ballTransform.GetComponent<SpriteRenderer>();

		audioSource = GetComponent<AudioSource>();
		if (GameObject.Find("GameSound") != null && !Sound.IsOn())
			audioSource.volume = 0f;

		inRotation = self.localEulerAngles.z;

		// The exit portal's first child is a pivot, and the pivot's first child marks the exit
		// point.
		portalPivot = portalOut.GetChild(0);
		portalPoint = portalPivot.GetChild(0);
	}


	void OnTriggerEnter2D(Collider2D coll)
	{
		if (!coll.CompareTag("Player"))
			return;
		audioSource.Play();
		sr.enabled = false;
		offset = coll.transform.position - self.position;
		// The velocity is reversed, then rotated by the exit angle minus the entry angle: entering
		// at (2,0) with entry 0° and exit 180° leaves at (2,0).
		velocity = -ballRB.velocity;
		ballRB.simulated = false;
		ballRB.velocity = Vector3.zero;
		if (invertX)
			offset = new Vector2(-offset.x, offset.y);
		if (invertY)
			offset = new Vector2(offset.x, -offset.y);

		portalPoint.localPosition = offset.Rotate(inRotation);
		ballRB.position = portalPoint.position;
		ballTransform.position = ballRB.position;
		trail.Clear();
		trail.enabled = false;
		outRotation = portalOut.localEulerAngles.z;
		ballRB.velocity = velocity.Rotate(outRotation - inRotation);
		Invoke("SendBall", 0.1f);
	}

	void SendBall()
	{
		ballRB.simulated = true;
		Invoke("EnableTrail", 0.1f);
		Invoke("EnableSprite", 0.02f);
	}

	void EnableSprite()
	{
		sr.enabled = true;
	}

	void EnableTrail()
	{
		trail.enabled = true;
		trail.Clear();
	}
}

public static class Vector2Extension
{
	/// <summary>
	/// Rotates counter-clockwise by the given degrees: (1,0) rotated by 90 gives about (0,1).
	/// </summary>
	public static Vector2 Rotate(this Vector2 v, float degrees)
	{
		float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
		float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

		float tx = v.x;
		float ty = v.y;
		v.x = (cos * tx) - (sin * ty);
		v.y = (sin * tx) + (cos * ty);
		return v;
	}
}
