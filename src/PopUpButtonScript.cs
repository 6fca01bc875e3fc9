/*
 * A Yes or No button on the confirmation panel. Both hide the panel. Yes then opens name input,
 * and No resets the version to NotSet.
 */
using UnityEngine;

public class PopUpButtonScript : MonoBehaviour {
	public ConfirmationPanel confirmationPanel;
	public NameInputPanel nameInputPanel;
	public enum YesNoButton{Yes, No};

	public YesNoButton yesNoButton;

	void OnClick()
	{
		confirmationPanel.Hide();
		switch(yesNoButton)
		{
		case YesNoButton.Yes:
			// Hide has just turned the colliders back on; they are turned off again while the name
			// panel is open.
			confirmationPanel.SetCollidersEnabled(false);
			nameInputPanel.Show();
			break;
		case YesNoButton.No:
		default:
			MainGameController.Instance.currentGameVersion =  HelperClasses.GameVersions.NotSet;
			break;
		}
	}
}
