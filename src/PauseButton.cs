/*
 * On click, pushes a "PAUSE" event to the game controller and hides the HUD.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	
	void OnClick()
	{
		MainGameController.Instance.PushEvent ("PAUSE") ;
		GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(false);
	}
}
