using UnityEngine;

/// <summary>
/// A shop category button: a click shows that category's item tiles.
/// </summary>
public class CategoryItem : MonoBehaviour
{
	[HideInInspector]
	public HelperClasses.ItemTypes itemType;
	[HideInInspector]
	public ShopManager shopManager;
	// Shown when an item of the category can be bought now.
	public GameObject upgradeIndicator;

	public string CategoryImage
	{
		get { return GetComponentInChildren<UISprite>().spriteName; }
		set { GetComponentInChildren<UISprite>().spriteName = value; }
	}

	public bool upgradeAvailable
	{
		get { return upgradeIndicator.activeSelf; }
		set { upgradeIndicator.SetActive(value); }
	}

	void OnClick()
	{
		shopManager.showRelatedObjects(itemType);
	}
}
