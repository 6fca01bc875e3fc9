/*
 * On click, shows the loading sprite and asks the game controller to load the play scene.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	public UISprite loading ;

	void OnClick()
	{
		loading.enabled = true;
		loading.gameObject.SetActive(true);
		MainGameController.Instance.LoadPlayScene();
	}
}
