using UnityEngine;

/// <summary>
/// Closes the item popup and gives the shop its clicks back.
/// </summary>
public class ButtonClose : MonoBehaviour
{
	[HideInInspector]
	public ShopManager shopManager;

	void OnClick()
	{
		shopManager.enableColliders(true);
		shopManager.itemPopUpMenuObject.SetActive(false);
	}
}
