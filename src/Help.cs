/*
 * Moves a help panel with iTween between the open and close positions, scaling it in or out and
 * toggling a backdrop and a back object. Check, the button entry, disables its own Button and
 * opens the panel, and closse enables it again and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Help : MonoBehaviour {

	public Transform helpInfo;
	public GameObject black;

	public GameObject back;
	public Transform open;
	public Transform close;
	// Use this for initialization
	void Start () {
		
	}

	public void Check()
	{
		Debug.Log("查看帮助了！！！");
		GetComponent<Button>().enabled=false;
		back.SetActive(true);
		MoveToOpen();
	}

	public void MoveToOpen()
	{
		iTween.MoveTo(helpInfo.gameObject,open.position,0.3f);
		// The backdrop is white while help is open and goes back to black on close.
		black.GetComponent<Image>().color = Color.white;
		iTween.ScaleTo(helpInfo.gameObject, Vector3.one,0.2f);
		black.SetActive(true);
	}

	public void closse()
	{
		GetComponent<Button>().enabled = true;
		MoveToClose();
		black.SetActive(false);
	}

	public void MoveToClose()
	{
		iTween.MoveTo(helpInfo.gameObject, close.position, 0.2f);
		iTween.ScaleTo(helpInfo.gameObject, Vector3.zero, 0.3f);
		back.SetActive(false);
		black.GetComponent<Image>().color = Color.black;
	}
	
}
