/*
 * On click, asks the shared game controller to load the play scene.
 */
using UnityEngine;

public class BackToMenuButton : MonoBehaviour
{
	void OnClick()
	{
        MainGameController.Instance.LoadPlayScene();
	}
}
