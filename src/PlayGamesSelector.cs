/*
 * Hides the assigned icon object as soon as the scene starts.
 */
using UnityEngine;

public class PlayGamesSelector : MonoBehaviour
{
	[SerializeField]GameObject gameCenterIcon = null;
	
	void Start()
	{
		gameCenterIcon.SetActive (false);
	}

	void Update()
	{
	}
}
