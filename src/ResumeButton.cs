/*
 * Resumes play by sending PLAY to the game controller and re-showing the HUD.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour {

	void OnClick()
	{
		MainGameController.Instance.PushEvent("PLAY");
		GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(true);
	}
}
