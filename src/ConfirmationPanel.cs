/*
 * A modal popup. Show refreshes textures, sets the popup background and turns off the listed
 * colliders so the screen behind takes no clicks before it appears. Hide turns them back on and
 * deactivates the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmationPanel : MonoBehaviour {
	public List<BoxCollider> colliders;
	public UITexture texture;
	public void Show()
	{
		MainGameController.Instance.gameObject.GetComponent<DefenderTextureManager>().SetTextures();
		texture.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.YesNoPopUp);
		SetCollidersEnabled(false);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		SetCollidersEnabled(true);
		gameObject.SetActive(false);
	}

	public void SetCollidersEnabled(bool enable)
	{
		foreach(var collider in colliders)
		{
			collider.enabled = enable;
		}
	}
}
