/*
 * Handles the reset prompt's buttons: Yes clears saved stats and leaves the prompt open, while No
 * just hides the prompt.
 */
using UnityEngine;

public class ResetPopUpButton : MonoBehaviour {

	public YesNoButton yesNoButton;
	public GameObject resetPopUpPanel;

	public enum YesNoButton
	{
		Yes,
		No
	}

	void OnClick()
	{
		switch (yesNoButton)
		{
			case YesNoButton.Yes:
				{
					SaveLoadManager.ResetStats();
					break;
				}
			case YesNoButton.No:
				{
					resetPopUpPanel.SetActive(false);
					break;
				}
		}
	}
}
