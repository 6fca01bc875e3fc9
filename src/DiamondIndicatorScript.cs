/*
 * Shows the player's gem count, refreshed every frame from the shared controller, on a sprite that
 * switches to the blue atlas in the Esteghlal version.
 */
using UnityEngine;

public class DiamondIndicatorScript : MonoBehaviour 
{
	UISlicedSprite sprite;
	UILabel label;
	public UIAtlas blueAtlas;
	// Use this for initialization
	void Start () 
	{
		sprite = GetComponentInChildren<UISlicedSprite>();
		label = GetComponentInChildren<UILabel>();

		if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			sprite.atlas = blueAtlas;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		label.text = MainGameController.Instance.Player.currentGems.ToString();
	}
}
