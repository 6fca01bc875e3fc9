using UnityEngine;

public class ResetPopUpPanel : MonoBehaviour {

	public UITexture texture;
	// Use this for initialization
	void Start () 
	{
		// Only the blue version swaps in its own pop-up background.
		if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			texture.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.YesNoPopUp);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
