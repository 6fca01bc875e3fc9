/*
 * Stores this button's game version on the global controller, then opens the confirmation panel.
 */
using UnityEngine;

public class GameVersionButtonScript : MonoBehaviour {
	public HelperClasses.GameVersions relatedGameVersion;
	public ConfirmationPanel confirmPanel;

	void OnClick()
	{
		MainGameController.Instance.currentGameVersion = relatedGameVersion;
		confirmPanel.Show();
	}
}
