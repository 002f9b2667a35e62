/*
 * Hides the rating prompt once the player has rated; hiding also moves the Stars object from its
 * grandparent up to its parent.
 */
using UnityEngine;

public class RateUs : MonoBehaviour
{
	void Start()
	{
		if (PlayerPrefs.GetInt("Rate") == 1)
			Later();
	}

	public void Rate()
	{
		Application.OpenURL("market://details?id=com.Alrania.Sapan");
		PlayerPrefs.SetInt("Rate", 1);
		Later();
	}

	public void Later()
	{
		gameObject.SetActive(false);
		transform.parent.parent.FindChild("Stars").SetParent(transform.parent);
	}
}
