/*
 * On enable, hides other at once and deactivates itself 1.5 seconds later.
 */
using UnityEngine;

public class HideGesturePrompt : MonoBehaviour
{
	public GameObject other;

	private void OnEnable()
	{
		other.SetActive(false);
		Invoke("HideOther", 1.5f);
	}

	private void HideOther()
	{
		gameObject.SetActive(false);
	}
}
