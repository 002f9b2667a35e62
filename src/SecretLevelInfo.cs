/*
 * A hidden info panel that ShowInfo places 460 units above the given element, keeping its own x,
 * and shows for 1.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretLevelInfo : MonoBehaviour
{
	Image img;
	Text txt;

	void Start()
	{
		img = GetComponent<Image>();
		txt = transform.GetChild(0).GetComponent<Text>();

		img.enabled = false;
		txt.enabled = false;
	}

    public void ShowInfo(GameObject g)
	{
		RectTransform rt = GetComponent<RectTransform>();
		Vector3 comingPosition = g.GetComponent<RectTransform>().anchoredPosition;
		Vector3 myPosition = rt.anchoredPosition;

		rt.anchoredPosition = new Vector3(myPosition.x, comingPosition.y + 460f, 6 );
		img.enabled = true;
		txt.enabled = true;

		// Cancelling first keeps an earlier scheduled hide from cutting a newer call short.
		CancelInvoke("HideInfo");
		Invoke("HideInfo", 1.3f);
	}

	void HideInfo()
	{
		img.enabled = false;
		txt.enabled = false;
	}
}
