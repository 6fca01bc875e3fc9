/*
 * On click, saves a non-blank player name to PlayerPrefs and loads the main menu scene for the
 * chosen version; any other version, including NotSet, goes to the side-choose scene. A blank name
 * does nothing.
 */
using UnityEngine;

public class NameInputButton : MonoBehaviour {
	public UIInput input;
	void OnClick()
	{
		if(ValidateName(input.text))
		{
			PlayerPrefs.SetString("PlayerName", input.text);
			PlayerPrefs.Save();

			switch(MainGameController.Instance.currentGameVersion)
			{
				case HelperClasses.GameVersions.Esteghlal:
					MainGameController.Instance.LoadScene(MainGameController.Instance.MainMenuSceneNoEsteghlal);
					break;
				case HelperClasses.GameVersions.Perspolis:
					MainGameController.Instance.LoadScene(MainGameController.Instance.MainMenuSceneNoPerspolis);
					break;
				default:
				MainGameController.Instance.LoadScene(MainGameController.Instance.SideChooseSceneNo);
				break;
			}
		}
	}

	/// <summary>
	/// Trims only for the check: "  " fails and " x " passes, but the untrimmed text is what gets
	/// saved.
	/// </summary>
	bool ValidateName(string name)
	{
		if(name.Trim() != string.Empty)
		{
			return true;
		}
		return false;
	}
}
