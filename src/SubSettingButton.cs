/*
 * Forwards a click to the SettingsPanel on Panel, using this object's name as the button name, so
 * these buttons must be named Close, Credits, Mute or Reset.
 */
using UnityEngine;

public class SubSettingButton : MonoBehaviour 
{
	public GameObject Panel;	
	void OnClick()
	{
		Panel.GetComponent<SettingsPanel>().ButtonHandler(transform.name);
	}
}
