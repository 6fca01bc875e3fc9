/*
 * Builds and runs the shop screen. Start fills the group label map, finds newly unlocked items,
 * creates one entry per ball upgrade, special upgrade, consumable and legend, shows the
 * ball-upgrade group, adds category buttons, links the item popup and fills the stat labels. The
 * label map and unlock list must exist before the steps that read them. showRelatedObjects
 * switches the visible group, and enableColliders turns the screen's input on or off.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ArabicSupport;

public class ShopManager : MonoBehaviour {
	/// <summary>
	/// Defaults to an empty array, so instantiateItemsOfGroup makes no ball entries if none are
	/// assigned.
	/// </summary>
	public BallUpgrade[] ballUpgrades = new BallUpgrade[0];
	public SpecialUpgrade[] specialUpgrades;
	public GearItem[] gears;
	public ConsumableItem[] consumableItems;
	public LegendItem[] legends;
	public Training[] trainings;

	/// <summary>
	/// Every created item entry across all groups; showRelatedObjects and enableColliders walk this
	/// list.
	/// </summary>
	public List<GameObject> itemObjects;

	public GameObject categoryGrid;
	public GameObject itemsGrid;
	public GameObject categoryObject;
	public GameObject itemObject;
	public GameObject legendNotice;
	public UIDraggablePanel itemsPanel;

	public Transform shopMain;

	public List<BoxCollider> colliders;

	public GameObject itemPopUpMenuObject;

	public UILabel goldLabel;
	public UILabel DimondLabel;
	public UILabel CurrentLvl;

	List<ShopItem> unlockedItems;

	public UISlicedSprite gemButton;
	public UISprite shopButton;
	public UISprite topBack;
	public UISprite playButton;
	public UITexture shopBack;
	public UIAtlas blueAtlas;
	public UIAtlas RedAtlas;

	/// <summary>
	/// Maps each of the four item groups to its header text; showRelatedObjects reads it.
	/// </summary>
	private Dictionary<HelperClasses.ItemTypes,string> categoryLabels;
	public string shopLabel;
	public string specialLabel;
	public string consumablesLabel;
	public string legendsLabel;
	public UILabel categoryLabel;
	// Use this for initialization
	void Start () {

		itemObjects = new List<GameObject>();

		categoryLabels = new Dictionary<HelperClasses.ItemTypes, string>();
		categoryLabels.Add(HelperClasses.ItemTypes.BallUpgrades, shopLabel);
		categoryLabels.Add(HelperClasses.ItemTypes.SpecialUpgrades, specialLabel);
		categoryLabels.Add(HelperClasses.ItemTypes.Items, consumablesLabel);
		categoryLabels.Add(HelperClasses.ItemTypes.Legends, legendsLabel);

		// Computed before instantiateItems, which uses it to flag newly unlocked items.
		unlockedItems = HelperClasses.findNewlyUnlockedItems(this);

		instantiateItems();

		showRelatedObjects(HelperClasses.ItemTypes.BallUpgrades);

		placeCategories();

		instantiatePopUpMenu();

		showPlayerStats();
		shopBack.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.ShopBack);
		// Only the Esteghlal version switches these four sprites to blueAtlas; other versions keep
		// their current atlas.
		if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			gemButton.atlas = blueAtlas;
			shopButton.atlas = blueAtlas;
			topBack.atlas = blueAtlas;
			playButton.atlas = blueAtlas;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showPlayerStats()
	{
		// ArabicFixer.Fix is applied to each number before it is shown.
		DimondLabel.text = ArabicFixer.Fix(MainGameController.Instance.Player.currentGems.ToString());
		goldLabel.text = ArabicFixer.Fix(MainGameController.Instance.Player.currentMoney.ToString());
		CurrentLvl.text = ArabicFixer.Fix(MainGameController.Instance.Player.currentLevel.ToString());
	}

	public void enableColliders(bool enable)
	{
		foreach(var collider in colliders)
		{
			collider.enabled = enable;
		}

		foreach(GameObject obj in itemObjects)
		{
			obj.GetComponent<BoxCollider>().enabled = enable;
			// The type setter turns a shown maxed upgrade's collider back off; a hidden one gets it
			// in showRelatedObjects.
			if (enable && obj.activeInHierarchy) obj.GetComponent<ShopItemUI>().ItemType = obj.GetComponent<ShopItemUI>().ItemType;
		}
	}

	void instantiatePopUpMenu()
	{
		ItemPopUp itemPopUp = itemPopUpMenuObject.GetComponent<ItemPopUp>();
		itemPopUp.shopManager = this;
	}

	void placeCategories()
	{

		// One category button per ItemTypes value, in enum order; the grid lays them out after the
		// loop.
		foreach(HelperClasses.ItemTypes type in System.Enum.GetValues(typeof(HelperClasses.ItemTypes)))
		{
			GameObject tmp = Instantiate(categoryObject) as GameObject;
			tmp.transform.parent = categoryGrid.transform;
			tmp.transform.localScale = new Vector3(1,1,1);
			tmp.transform.localPosition = new Vector3(0,0,0);
			CategoryItem categoryItem = tmp.GetComponent<CategoryItem>();
			categoryItem.CategoryImage = type.ToString();
			categoryItem.itemType = type;
			categoryItem.shopManager = this;

			categoryItem.upgradeAvailable = categoryHasUpgrade(type);
		}

		categoryGrid.GetComponent<UIGrid>().repositionNow = true;
	}

	bool categoryHasUpgrade(HelperClasses.ItemTypes type)
	{
		return false;
	}
	
	
	void instantiateItems()
	{
		instantiateItemsOfGroup(ballUpgrades, HelperClasses.ItemTypes.BallUpgrades);
		instantiateItemsOfGroup(specialUpgrades, HelperClasses.ItemTypes.SpecialUpgrades);
		instantiateItemsOfGroup(consumableItems, HelperClasses.ItemTypes.Items);
		instantiateItemsOfGroup(legends, HelperClasses.ItemTypes.Legends);
	}

	/// <summary>
	/// Entry i is given item i; assignRelatedItem indexes the ShopManager array for itemType by the
	/// same i, so itemList must be that array.
	/// </summary>
	void instantiateItemsOfGroup(ShopItem[] itemList, HelperClasses.ItemTypes itemType)
	{	
		for(int i = 0; i < itemList.Length; i++)
		{
			GameObject tmp = Instantiate(itemObject) as GameObject;
			tmp.transform.parent = itemsGrid.transform;
			tmp.transform.localScale = new Vector3(1,1,1);
			tmp.transform.localPosition = new Vector3(0,0,0);
			ShopItemUI shopItem = tmp.GetComponent<ShopItemUI>();
			shopItem.ItemImage = itemList[i].itemImageName;
			shopItem.shopManager = this;
			
			assignRelatedItem(tmp,itemType,i);

			itemObjects.Add(tmp);
		}
		// Called once per group; this re-enables the colliders on every entry made so far but the
		// maxed upgrades'.
		enableColliders(true);
	}

	/// <summary>
	/// In each case ItemType is set before CheckLock. The viewed flag is loaded from saved data,
	/// and a name match in unlockedItems marks the item newly available and saves its view. Legends
	/// skip the saved view state.
	/// </summary>
	void assignRelatedItem(GameObject tmp, HelperClasses.ItemTypes itemType, int index)
	{
		ShopItemUI shopItemUI = tmp.GetComponent<ShopItemUI>();
		switch(itemType)
		{
		case HelperClasses.ItemTypes.BallUpgrades:
			shopItemUI.ballItem = ballUpgrades[index];
			shopItemUI.ItemType = itemType;
			shopItemUI.ballItem.viewed = SaveLoadManager.LoadShopItemViews(ballUpgrades[index]);
			shopItemUI.CheckLock();
			if(unlockedItems != null && unlockedItems.Any(i => i.ItemName == ballUpgrades[index].ItemName))
			{
				tmp.GetComponent<ShopItemUI>().ballItem.isNewlyAvailabe = true;
				SaveLoadManager.SaveShopItemViews(ballUpgrades[index]);
			}
			break;
		case HelperClasses.ItemTypes.SpecialUpgrades:
			shopItemUI.specialItem = specialUpgrades[index];
			shopItemUI.ItemType = itemType;
			shopItemUI.specialItem.viewed = SaveLoadManager.LoadShopItemViews(specialUpgrades[index]);
			shopItemUI.CheckLock();
			if(unlockedItems != null && unlockedItems.Any(i => i.ItemName == specialUpgrades[index].ItemName))
			{
				tmp.GetComponent<ShopItemUI>().specialItem.isNewlyAvailabe = true;
				SaveLoadManager.SaveShopItemViews(specialUpgrades[index]);
			}
			break;
		case HelperClasses.ItemTypes.Items:
			shopItemUI.consumableItem = consumableItems[index];
			shopItemUI.ItemType = itemType;
			shopItemUI.consumableItem.viewed = SaveLoadManager.LoadShopItemViews(consumableItems[index]);
			shopItemUI.CheckLock();
			if(unlockedItems != null && unlockedItems.Any(i => i.ItemName == consumableItems[index].ItemName))
			{
				tmp.GetComponent<ShopItemUI>().consumableItem.isNewlyAvailabe = true;
				SaveLoadManager.SaveShopItemViews(consumableItems[index]);
			}
			break;
		case HelperClasses.ItemTypes.Legends:
			shopItemUI.legendItem = legends[index];
			shopItemUI.ItemType = itemType;
			shopItemUI.CheckLock();
			if(unlockedItems != null && unlockedItems.Any(i => i.ItemName == legends[index].ItemName))
			{
				tmp.GetComponent<ShopItemUI>().legendItem.isNewlyAvailabe = true;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Hides every entry, then shows those of the given type; reassigning ItemType reruns its
	/// setter on each shown entry.
	/// </summary>
	public void showRelatedObjects(HelperClasses.ItemTypes itemType)
	{
		foreach(GameObject gameObj in itemObjects)
		{
			gameObj.SetActive(false);
		}

		foreach(GameObject gameObj in itemObjects.Where(i => i.GetComponent<ShopItemUI>() != null && i.GetComponent<ShopItemUI>().ItemType == itemType))
		{
			gameObj.SetActive(true);
			gameObj.GetComponent<ShopItemUI>().ItemType = itemType;
		}

		// legendNotice is visible only while the Legends group is shown.
		if(itemType == HelperClasses.ItemTypes.Legends)
		{
			legendNotice.SetActive(true);
		}
		else
		{
			legendNotice.SetActive(false);
		}

		itemsGrid.GetComponent<UIGrid>().repositionNow = true;

		// Throws KeyNotFoundException for any type outside the four in categoryLabels.
		categoryLabel.text = ArabicFixer.Fix(categoryLabels[itemType]);
	}
}
