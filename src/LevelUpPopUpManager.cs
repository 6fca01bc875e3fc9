/*
 * Fills the level-up popup grid with an icon for each newly unlocked shop item. It keeps the icons
 * in items so that destroyThingsForGodSake can remove them before the next showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpPopUpManager : MonoBehaviour {
	public GameObject levelUpUpdate;
	public UIGrid grid;
	public UIButton button;
	public ShopManager shopManager;
	public UITexture back;
	private List<GameObject> items = new List<GameObject>();
	/// <summary>
	/// Each call adds icons to items, so they must be cleared between showings or old icons stay in
	/// the grid.
	/// </summary>
	public void showLevelUpPanel()
	{
		button.enabled = true;
		button.GetComponent<BoxCollider>().enabled = true;
		back.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.lvlUp);
		List<ShopItem> AllItems = HelperClasses.findNewlyUnlockedItems(shopManager);
		foreach (ShopItem item in AllItems) {
			GameObject newItem = Instantiate(levelUpUpdate) as GameObject;
			newItem.transform.position = Vector3.zero;
			// Each icon is parented to the grid, scaled to 80 and set to local z 0.
			newItem.transform.parent = grid.transform;
			newItem.transform.localScale = new Vector3(80, 80, 1);
			newItem.transform.localPosition = new Vector3(newItem.transform.localPosition.x, newItem.transform.localPosition.y, 0);
			newItem.GetComponent<UISprite>().spriteName = item.itemImageName;
			items.Add(newItem);
			// Each shown item is marked as not viewed and saved one at a time.
			item.viewed = false;
			SaveLoadManager.SaveShopItemViews(item);
		}


	}
	
	/// <summary>
	/// Destroys the icons and empties the list for the next showing.
	/// </summary>
	public void destroyThingsForGodSake()
	{
		// Destroys the icon objects and then empties the list.
		foreach(GameObject g in items)
		{
			Destroy(g);
		}
		items.Clear();
	}
}
