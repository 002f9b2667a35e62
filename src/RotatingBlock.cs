/*
 * Spins a kinematic body at rotateSpeed degrees per second. It turns through physics while active
 * and by setting its transform while inactive, and it can copy a connected object's angle plus the
 * starting offset.
 */
using UnityEngine;

public class RotatingBlock : MonoBehaviour
{
	[SerializeField]float rotateSpeed = 0f;
	[SerializeField]Transform mainObject = null;
	[SerializeField]Transform connectedObject = null;

	Rigidbody2D rb;
	Transform tf;
	GameObject go;
	GameObject connGo;

	float offset;

	bool trackConnectedObject = false;
	bool check;

	void Awake()
	{
		if (mainObject == null) {
			enabled = false;
			return;
		}

		rb = mainObject.GetComponent<Rigidbody2D>();
		tf = mainObject;
		go = mainObject.gameObject;
		rb.isKinematic = true;
		if (connectedObject != null) {
			connGo = connectedObject.gameObject;
			offset = tf.eulerAngles.z - connectedObject.eulerAngles.z;
			trackConnectedObject = true;
		}
		Invoke("UncheckStatic", 0.2f);
	}

	void UncheckStatic()
	{
		mainObject.gameObject.isStatic = false;
		if (connectedObject != null) {
			connectedObject.gameObject.isStatic = false;
		}
	}

	void MakeItSame()
	{
		rb.rotation = connectedObject.eulerAngles.z + offset;
	}

	/// <summary>
	/// While only the connected object is active, the transform follows it and check is set. When
	/// the main object is active again, the first frame snaps it to the connected angle, a re-sync
	/// follows after 0.5 s, and then it spins on its own.
	/// </summary>
	void Update()
	{	
		if (check && go.activeSelf) {
			rb.MoveRotation(connectedObject.eulerAngles.z + offset + rotateSpeed * Time.deltaTime);
			Invoke("MakeItSame", 0.5f); 

			
			check = false;
		} else if (go.activeSelf) {
			rb.MoveRotation(rb.rotation + rotateSpeed * Time.deltaTime);
		} else if (trackConnectedObject && connGo.activeSelf) {
			tf.eulerAngles = connectedObject.eulerAngles + new Vector3(0, 0, offset + rotateSpeed * Time.deltaTime);
			check = true;
		} else {
			tf.eulerAngles = new Vector3(tf.eulerAngles.x, tf.eulerAngles.y, tf.eulerAngles.z + rotateSpeed * Time.deltaTime);
		}
	}
}
