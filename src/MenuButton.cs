/*
 * Turns a menu button click into a controller call; PlayGame also sets instantLunch so Loading
 * continues to Launch rather than Play.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour 
{
	public enum MenuButtonCommands
	{
		Back,
		Continue,
		PlayGame,
		GoToShop,
		GoToMainMenu,
	}

	public MenuButtonCommands Command;

	void OnClick()
	{
		if (Command == MenuButtonCommands.PlayGame) 
		{
			MainGameController.Instance.LoadPlayScene ();
            MainGameController.Instance.instantLunch = true;
        }
		if(Command == MenuButtonCommands.GoToMainMenu)
		{
			MainGameController.Instance.LoadPlayScene();
		}
	}
}
