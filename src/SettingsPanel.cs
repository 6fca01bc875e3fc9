/*
 * Settings popup that recolors itself for the Esteghlal version; ButtonHandler acts on the name of
 * whichever child button was clicked, as forwarded by SubSettingButton.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour 
{
    public UISlicedSprite mute;
    public UISlicedSprite close;
    public UITexture back;
    public UIAtlas blueAtlas;
    public UIPanel creditsPanel;
    public UIPanel popUpPanel;
	
	void Start()
	{
		if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			back.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.YesNoPopUp);
			close.atlas = blueAtlas;
		}
	}

    /// <summary>
    /// buttonName must match one of the cases exactly; any other name does nothing.
    /// </summary>
    public void ButtonHandler(string buttonName)
    {
        switch (buttonName)
        {
            case "Close":
				gameObject.SetActive(false);
                break;
            case "Credits":
                creditsPanel.gameObject.SetActive(true);
                break;
            case "Mute":
                // Mute is a toggle kept in saved data: the key being present means muted, so
                // unmuting removes the key rather than saving false.
                if (SaveLoadManager.LaodKeyWithString("mute"))
                {
                    AudioListener.pause = false;
                    SaveLoadManager.RemoveKeyWithString("mute");
                    mute.spriteName = "sound_on";
                }
                else
                {
                    AudioListener.pause = true;
                    SaveLoadManager.SaveKeyWithString("mute", true);
                    mute.spriteName = "sound_off";
                }
                break;
            case "Reset":
					
				// Only opens the confirmation popup; the stats are reset by its Yes button.
				popUpPanel.gameObject.SetActive(true);
				break;
        }
    }
	
	
}
