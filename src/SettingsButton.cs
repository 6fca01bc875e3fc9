/*
 * Opens the settings panel when clicked, and in the Esteghlal version recolors its child sprite
 * with the blue atlas.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour 
{
	public GameObject SettingsPanel;
	public UIAtlas blueAtlas;
	void Start()
	{
		if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			GetComponentInChildren<UISlicedSprite>().atlas = blueAtlas;
		}
	}
	void OnClick()
	{
		SettingsPanel.SetActive(true);
	}
}
