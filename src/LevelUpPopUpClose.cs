/*
 * On click, clears the popup's icons first and then hides the panel.
 */
using UnityEngine;

public class LevelUpPopUpClose : MonoBehaviour {
	public LevelUpPopUpManager lvlPanel;
	void OnClick()
	{
		lvlPanel.destroyThingsForGodSake();
		lvlPanel.gameObject.SetActive(false);
	}
}
