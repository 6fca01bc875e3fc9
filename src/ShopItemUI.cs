/*
 * One tile in the shop grid: it holds the item it stands for, picks its sprite atlas from the item
 * type, and on click hands that item to the shared ItemPopUp and records it as viewed. CheckLock
 * recomputes two flags, locked and available, from the player's level and money against the
 * matching entry in shopManager's item lists. ItemPopUp calls it on every tile after a purchase
 * and reads upgradeLocked back when building its text. Both flags exist only as the active state
 * of two child objects.
 */
using UnityEngine;
using System;
using System.Linq;
using ArabicSupport;


public class ShopItemUI :MonoBehaviour {

	public GameObject upgradeUnlockIndicator;
	public GameObject upgradeLock;

	public UIAtlas blueAtlas;
	public UIAtlas redAtlas;
	public UIAtlas generalAtlas;

	[HideInInspector]
	public	ShopManager shopManager;

	private HelperClasses.ItemTypes itemType;

	/// <summary>
	/// Assigned from code; for each item type, only the field matching ItemType is read.
	/// </summary>
	[HideInInspector]
	public BallUpgrade ballItem;
	[HideInInspector]
	public LegendItem legendItem;
	[HideInInspector]
	public SpecialUpgrade specialItem;
	[HideInInspector]
	public ConsumableItem consumableItem;
	[HideInInspector]
	public Training trainingItem;
	[HideInInspector]
	public GearItem  gearItem;

	/// <summary>
	/// Reads activeInHierarchy, so it reports false while any parent is inactive, even after being
	/// set to true.
	/// </summary>
	public bool upgradeAvailable {
		get {
			return  upgradeUnlockIndicator.activeInHierarchy;
		}
		set {
			upgradeUnlockIndicator.SetActive (value);
		}
	}

	public bool upgradeLocked{
		get{
			return upgradeLock.activeInHierarchy;
		}
		set{
			upgradeLock.SetActive (value);
		}
	}

	public string ItemImage {
		get {
			return GetComponentInChildren<UISlicedSprite> ().spriteName;
		}
		set {
			GetComponentInChildren<UISlicedSprite> ().spriteName = value;
		}
	}

	/// <summary>
	/// Setting the type reads ballItem or specialItem, so the matching item must be assigned first.
	/// A ball upgrade at level 11 or a special upgrade at level 6 gets its BoxCollider disabled, so
	/// the tile stops receiving clicks; this is checked only when the type is set.
	/// </summary>
	public HelperClasses.ItemTypes ItemType{
		get{ return itemType; }
		set{ 
		
			itemType = value;
			switch (value) {
			case HelperClasses.ItemTypes.BallUpgrades:
				this.GetComponentInChildren<UISlicedSprite>().atlas = generalAtlas;

				if (MainGameController.Instance.Player.parameters.ballUpgradeLevels [ballItem.ballUpgradeItem] == 11) {
					this.gameObject.GetComponent<BoxCollider>().enabled = false;
				}

				break;

			case HelperClasses.ItemTypes.SpecialUpgrades:
				if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal) {
					this.GetComponentInChildren<UISlicedSprite> ().atlas = blueAtlas;
				} else {
					this.GetComponentInChildren<UISlicedSprite> ().atlas = redAtlas;
				}

				if (MainGameController.Instance.Player.parameters.specialUpgradeLevels [specialItem.specialUpgradeItem] == 6) {
					this.gameObject.GetComponent<BoxCollider>().enabled = false;
				}

				break;

			case HelperClasses.ItemTypes.Items:
				this.GetComponentInChildren<UISlicedSprite>().atlas = generalAtlas;
				break;


			case HelperClasses.ItemTypes.Legends:
				break;

			default:
				break;

			}
		
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
	}	

	/// <summary>
	/// Disables the shop colliders so the grid ignores input while the pop-up is open;
	/// buyItemByDimond turns them back on when it redirects to the bank. shopItemUI is assigned
	/// before the Info setter because that setter reads this tile's lock flag.
	/// </summary>
	private void OnClick()
	{ 
		shopManager.enableColliders(false);
		shopManager.itemPopUpMenuObject.SetActive (true);
		shopManager.itemPopUpMenuObject.GetComponent<ItemPopUp> ().shopItemUI = this;



		switch (itemType) 
		{
		case HelperClasses.ItemTypes.BallUpgrades:
			shopManager.itemPopUpMenuObject.GetComponent<ItemPopUp> ().BallUpgradeInfo = ballItem;
			// The viewed flag is saved right after the pop-up is filled.
			ballItem.viewed = true;
			SaveLoadManager.SaveShopItemViews (ballItem);
			break;
			
		case HelperClasses.ItemTypes.SpecialUpgrades:
			shopManager.itemPopUpMenuObject.GetComponent<ItemPopUp> ().SpecialInfo = specialItem;
			specialItem.viewed = true;
			SaveLoadManager.SaveShopItemViews (specialItem);
			break;

		case HelperClasses.ItemTypes.Items:
			shopManager.itemPopUpMenuObject.GetComponent<ItemPopUp> ().ConsumableInfo = consumableItem;
			consumableItem.viewed = true;
			SaveLoadManager.SaveShopItemViews (consumableItem);
			break;



		case HelperClasses.ItemTypes.Legends:
			shopManager.itemPopUpMenuObject.GetComponent<ItemPopUp> ().LegendsInfo = legendItem;
			legendItem.viewed = true;
			break;

		default:
			break;
		}

	}

	/// <summary>
	/// For upgrades, the first entry in shopManager's list with the same enum value is used, and
	/// the player's current level indexes its costs. Locked means the player's level is below that
	/// step's requirement; available means not locked and a non-zero gold price the player can
	/// afford. For example, if level 3 is required and the player is at 2, the tile is locked and
	/// not available.
	/// </summary>
	public void CheckLock() {
		Player player = MainGameController.Instance.Player;

		switch (itemType) {
			case HelperClasses.ItemTypes.BallUpgrades:
			
				HelperClasses.BallUpgradeItems ballItemEnum = ballItem.ballUpgradeItem;
				int currentBallLevel = player.parameters.ballUpgradeLevels [ballItemEnum];

				BallUpgrade[] ballUpgrade = shopManager.ballUpgrades.Where (b => b.ballUpgradeItem == ballItemEnum).ToArray ();
				if ((ballUpgrade.Count () != 0) && (currentBallLevel < ballUpgrade [0].upgradeCosts.Count)) {
					BallUpgrade  ballUpgradeInfo = ballUpgrade [0];
					int moneyRequired = ballUpgradeInfo.upgradeCosts [currentBallLevel].moneyRequiredToUpgrade;
					int hardMoneyRequired = ballUpgradeInfo.upgradeCosts [currentBallLevel].hardMoneyRequiredToUpgrade;
					upgradeLocked = player.currentLevel < ballUpgradeInfo.upgradeCosts [currentBallLevel].levelRequiredToUpgrade;
					upgradeAvailable = !upgradeLocked && (moneyRequired <= player.currentMoney && moneyRequired != 0);
				} else {
					upgradeLocked = false;
					upgradeAvailable = false;
				}
				break;
			
			case HelperClasses.ItemTypes.SpecialUpgrades:
			
				HelperClasses.SpecialUpgradeItems specialItemEnum = specialItem.specialUpgradeItem;
				int currentSpecialLevel = player.parameters.specialUpgradeLevels [specialItemEnum];

				SpecialUpgrade[] specialUpgrade = shopManager.specialUpgrades.Where (b => b.specialUpgradeItem == specialItemEnum).ToArray ();

				if (specialUpgrade.Count () != 0 && (currentSpecialLevel < specialUpgrade [0].upgradeCosts.Count)) {
					SpecialUpgrade  specialUpgradeInfo = specialUpgrade [0];
					int moneyRequired = specialUpgradeInfo.upgradeCosts [currentSpecialLevel].moneyRequiredToUpgrade;
					int hardMoneyRequired = specialUpgradeInfo.upgradeCosts [currentSpecialLevel].hardMoneyRequiredToUpgrade;
					upgradeLocked = player.currentLevel < specialUpgradeInfo.upgradeCosts [currentSpecialLevel].levelRequiredToUpgrade;
					upgradeAvailable = !upgradeLocked && (moneyRequired <= player.currentMoney && moneyRequired != 0);
				} else {
					upgradeLocked = false;
					upgradeAvailable = false;
				}
				break;

			case HelperClasses.ItemTypes.Items:
				int currentConsumablesCount = player.consumablesCurrentlyOwned [consumableItem.consumableType];

				// Consumables are never locked; only the gold price and the limit decide
				// availability.
				ConsumableItem[] consumable = shopManager.consumableItems.Where (b => b.consumableType == consumableItem.consumableType).ToArray ();

				// Past the end of PurchaseCost the last price holds, as in ItemPopUp, up to the limit.
				if (consumable.Count () != 0 && (currentConsumablesCount < consumable [0].consumableLimit)) {
					ConsumableItem consumableInfo = consumable [0];
					// For example, owning 4 with three prices and a limit of 10 reads index 2.
					int costIndex = Mathf.Min (currentConsumablesCount, consumableInfo.PurchaseCost.Count - 1);
					int moneyRequired = consumableInfo.PurchaseCost [costIndex].moneyRequiredToUpgrade;
					int hardMoneyRequired = consumableInfo.PurchaseCost [costIndex].hardMoneyRequiredToUpgrade;
					upgradeAvailable = (moneyRequired <= player.currentMoney && moneyRequired != 0);
				} else {
					upgradeAvailable = false;
				}

				upgradeLocked=false;
				break;
		
		default:
			upgradeLocked = false;
			upgradeAvailable = false;
			break;
		}
	}
}
