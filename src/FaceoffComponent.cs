/*
 * Sets up a versus screen's sprites. On enable it picks the player head and both banners by game
 * version. Its two methods then swap the goalkeeper or player head and play the object's
 * animation.
 */
using UnityEngine;

public class FaceoffComponent : MonoBehaviour {

	public UISprite PlayerHead;
	public UISprite LeftBanner;
	public UISprite RightBanner;
	public UISprite GoalKeeperHead;

	public void OnEnable()
	{
		if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			PlayerHead.spriteName = "playerFaceL";
			LeftBanner.spriteName = "VSLeftB";
			RightBanner.spriteName = "VSRightB";
		}
		else
		{
			PlayerHead.spriteName = "playerFaceR";
			LeftBanner.spriteName = "VSLeftR";
			RightBanner.spriteName = "VSRightR";
		}
	}

	public void StartGoalKeeperNumber(int no)
	{
		// The modulo picks one of four head sprites, so number 6 gives vs_head_gk_2.
		GoalKeeperHead.spriteName = "vs_head_gk_" + (no % 4);
		animation.Play();
	}

	public void ChangeToDayi()
	{
		if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
			PlayerHead.spriteName = "VSSTB";
		else
			PlayerHead.spriteName = "VSSTR";
		animation.Play();
		// Jumping to 0.99 shows the clip's near-final frame at once instead of playing it through.
		animation["FaceoffAnimationa"].normalizedTime = 0.99f;
	}
}
