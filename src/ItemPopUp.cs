/*
 * Drives the shop's item detail pop-up. A ShopItemUI tile assigns itself to shopItemUI and then
 * sets one of the Info properties, whose setter stores the item and fills the shared visuals and
 * text through setGeneralInfo. Ball upgrade, special upgrade and consumable setters also show
 * their own sub-panel and price the gold and diamond buttons for the player's current level or
 * owned count. The buy methods charge gold or gems, raise the level or count, save, and reassign
 * the same property so the pop-up reprices itself for the next step. After a purchase every tile
 * in the grid re-runs CheckLock and the text is rebuilt, since the lock flag it reads lives on the
 * tile.
 */
using UnityEngine;
using System.Collections.Generic;
using ArabicSupport;

public class ItemPopUp : MonoBehaviour
{

	/// <summary>
	/// Assigned from outside; setGeneralInfo passes it on to the close button each time an item is
	/// shown.
	/// </summary>
	[HideInInspector]
	public ShopManager shopManager;

	public GameObject buttonDimond;
	public GameObject buttonGold;
	public UILabel description;
	public UILabel title;

	public UISprite itemImage;

	/// <summary>
	/// hideAll turns all three sub-panels off, and each setter then turns its own one back on.
	/// </summary>
	public GameObject consumableUI;
	public GameObject UpgradableUI;
	public GameObject SpecialUI;

	/// <summary>
	/// The grid tile that opened the pop-up. It must be assigned before any Info setter runs,
	/// because SetTitleAndDescription reads its upgradeLocked flag and its item's costs.
	/// </summary>
	public ShopItemUI shopItemUI;

	/// <summary>
	/// Only the field matching currentItemType is read; the others keep whatever item was shown
	/// before.
	/// </summary>
	private BallUpgrade ballUpgradeInfo_;
	private ConsumableItem consumableInfo_;
	private Training trainingInfo_;
	private LegendItem legendsInfo_;
	private SpecialUpgrade specialInfo_;
	private GearItem gearsInfo_;
	public ButtonClose buttonClose;

	private HelperClasses.ItemTypes currentItemType;

	/// <summary>
	/// Storing the item must come before setGeneralInfo, which reads ballUpgradeInfo_ through
	/// SetTitleAndDescription. setGeneralInfo hides every sub-panel, so UpgradableUI has to be
	/// activated after it.
	/// </summary>
	public BallUpgrade BallUpgradeInfo {
		set {
			ballUpgradeInfo_ = value;
			setGeneralInfo (value);
			UpgradableUI.SetActive (true);
			itemImage.atlas = generalAtlas;

			UpgradableUI.GetComponent<UpgradableUI> ().currentItemLevel = MainGameController.Instance.Player.parameters.ballUpgradeLevels [value.ballUpgradeItem];

			// The current level doubles as the index of the next step's cost. At level 2 with four
			// cost entries, entry 2 is priced; at level 4 there is no next step, so both buttons
			// get price 0, which disables them and shows '-'.
			if (MainGameController.Instance.Player.parameters.ballUpgradeLevels [value.ballUpgradeItem] < ballUpgradeInfo_.upgradeCosts.Count) {
				setGoldButton (ballUpgradeInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.ballUpgradeLevels [value.ballUpgradeItem]].moneyRequiredToUpgrade, ballUpgradeInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.ballUpgradeLevels [value.ballUpgradeItem]].levelRequiredToUpgrade);
				setDimondButton (ballUpgradeInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.ballUpgradeLevels [value.ballUpgradeItem]].hardMoneyRequiredToUpgrade, ballUpgradeInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.ballUpgradeLevels [value.ballUpgradeItem]].levelRequiredToUpgrade);
			} else {
				setDimondButton (0, 0);
				setGoldButton (0, 0);
			}
		}
	}

	/// <summary>
	/// Prices here are indexed by how many of the consumable the player already owns.
	/// </summary>
	public ConsumableItem ConsumableInfo {
		set {
			consumableInfo_ = value;
			setGeneralInfo (value);

			consumableUI.SetActive (true);
			itemImage.atlas = generalAtlas;
			int currentItemCount = MainGameController.Instance.Player.consumablesCurrentlyOwned [value.consumableType];

			// The label shows the real owned count, read before the clamp below changes the index.
			consumableUI.GetComponent<ConsumableUI> ().currentAmount = currentItemCount.ToString ();

			// Clamps to the last price. Owning 5 with three price entries uses entry 2.
			if (currentItemCount >= consumableInfo_.PurchaseCost.Count)
				currentItemCount = consumableInfo_.PurchaseCost.Count - 1;

			// A level requirement of 0 means consumables are never level-gated by these buttons.
			setGoldButton (consumableInfo_.PurchaseCost [currentItemCount].moneyRequiredToUpgrade, 0);
			setDimondButton (consumableInfo_.PurchaseCost [currentItemCount].hardMoneyRequiredToUpgrade, 0);
		}
	}

	/// <summary>
	/// Training, legend and gear items only get the shared visuals and text; no sub-panel is shown
	/// and no button is priced.
	/// </summary>
	public Training TrainingInfo {
		set {
			trainingInfo_ = value;
			setGeneralInfo (value);
		}
	}

	public LegendItem LegendsInfo {
		set {
			legendsInfo_ = value;
			setGeneralInfo (value);
		}
	}

	public SpecialUpgrade SpecialInfo {
		set {
			specialInfo_ = value;
			setGeneralInfo (value);
			SpecialUI.SetActive (true);



			// Unlike the other item types, special items draw their sprite from a
			// version-dependent atlas.
			if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal) {
				itemImage.atlas = blueAtlas;
			} else {
				itemImage.atlas = RedAtlas;
			}

			SpecialUI.GetComponent<UpgradableUI> ().currentSpecialLevel = MainGameController.Instance.Player.parameters.specialUpgradeLevels [value.specialUpgradeItem];

			// Uses the same level-as-index pricing as BallUpgradeInfo, but against
			// specialUpgradeLevels.
			if (MainGameController.Instance.Player.parameters.specialUpgradeLevels [value.specialUpgradeItem] < specialInfo_.upgradeCosts.Count) {
				setGoldButton (specialInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.specialUpgradeLevels [value.specialUpgradeItem]].moneyRequiredToUpgrade, specialInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.specialUpgradeLevels [value.specialUpgradeItem]].levelRequiredToUpgrade);
				setDimondButton (specialInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.specialUpgradeLevels [value.specialUpgradeItem]].hardMoneyRequiredToUpgrade, specialInfo_.upgradeCosts [MainGameController.Instance.Player.parameters.specialUpgradeLevels [value.specialUpgradeItem]].levelRequiredToUpgrade);
			} else {
				setDimondButton (0, 0);
				setGoldButton (0, 0);
			}

		}
	}

	public GearItem GearsInfo {
		set {
			gearsInfo_ = value;
			setGeneralInfo (value);
		}
	}



	public UITexture back;
	public UISprite dimond;
	public UISlicedSprite close;
	public UIAtlas blueAtlas;
	public UIAtlas RedAtlas;
	public UIAtlas generalAtlas;

	/// <summary>
	/// Shared setup for every item type: background, atlases, sprite name, item type and text, then
	/// all sub-panels are hidden so the caller can show its own. currentItemType must be stored
	/// before SetTitleAndDescription, which switches on it.
	/// </summary>
	private void setGeneralInfo (ShopItem info)
	{
		back.mainTexture = ALternateUVTextures.GetRelatedTexture (HelperClasses.BackTypes.ShopBack);

		// Only the Esteghlal version replaces these atlases; otherwise they keep whatever they
		// had.
		if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal) {
			dimond.atlas = blueAtlas;
			close.atlas = blueAtlas;
		}

		this.info = info;

		// Sprite names are looked up upper-cased.
		itemImage.spriteName = info.itemImageName.ToUpper ();
		currentItemType = info.ItemType;


		SetTitleAndDescription ();
		buttonClose.shopManager = this.shopManager;
		hideAll ();
	}

	private void hideAll ()
	{
		UpgradableUI.SetActive (false);
		SpecialUI.SetActive (false);
		consumableUI.SetActive (false);
	}

	/// <summary>
	/// Picks the text from the tile's lock flag and the player's progress, and every string goes
	/// through ArabicFixer.Fix first. When locked and a next step exists, the text names the level
	/// it needs: a requirement of 5 gives lockDescription1, a line break, then "5 " and
	/// lockDescription2.
	/// </summary>
	private void SetTitleAndDescription ()
	{
		Player player = MainGameController.Instance.Player;
		if (shopItemUI.upgradeLocked) {
			switch (currentItemType) {
			case HelperClasses.ItemTypes.BallUpgrades:
				title.text = ArabicFixer.Fix (ballUpgradeInfo_.upgradeName);
				int ballLevel = player.parameters.ballUpgradeLevels [ballUpgradeInfo_.ballUpgradeItem];
				// A locked tile at or past the last cost entry falls back to the maxed-out text.
				if (ballLevel < shopItemUI.ballItem.upgradeCosts.Count) {
					string levelRequired = shopItemUI.ballItem.upgradeCosts [ballLevel].levelRequiredToUpgrade.ToString ();
					description.text = ArabicFixer.Fix (lockDescription1 + "\n" + levelRequired + " " + lockDescription2);
				} else {
					description.text = ArabicFixer.Fix (lockDescription3 + "\n" + lockDescription4);
				}
				break;
			case HelperClasses.ItemTypes.SpecialUpgrades:
				title.text = ArabicFixer.Fix (specialInfo_.upgradeName);
				int specialLevel = player.parameters.specialUpgradeLevels [specialInfo_.specialUpgradeItem];
				if (specialLevel < shopItemUI.specialItem.upgradeCosts.Count) {
					string levelRequired = shopItemUI.specialItem.upgradeCosts [specialLevel].levelRequiredToUpgrade.ToString ();
					description.text = ArabicFixer.Fix (lockDescription1 + "\n" + levelRequired + " " + lockDescription2);
				} else {
					description.text = ArabicFixer.Fix (lockDescription3 + "\n" + lockDescription4);
				}
				break;
			// Locked items of any other type only get their description here; the title is not set
			// in this branch.
			default:
				description.text = ArabicFixer.Fix (info.description);
				break;
			}
		} else {
			// When unlocked, maxed-out upgrades show lockDescription3 and lockDescription4,
			// consumables at consumableLimit show the consumable-max text, and anything else shows
			// its own description.
			switch (currentItemType) {
			case HelperClasses.ItemTypes.BallUpgrades:
				title.text = ArabicFixer.Fix (ballUpgradeInfo_.upgradeName);
				int ballLevel = player.parameters.ballUpgradeLevels [ballUpgradeInfo_.ballUpgradeItem];
				if (ballLevel >= shopItemUI.ballItem.upgradeCosts.Count) {
					description.text = ArabicFixer.Fix (lockDescription3 + "\n" + lockDescription4);
				} else {
					description.text = ArabicFixer.Fix (info.description);
				}
				break;
			case HelperClasses.ItemTypes.SpecialUpgrades:
				title.text = ArabicFixer.Fix (specialInfo_.upgradeName);
				int specialLevel = player.parameters.specialUpgradeLevels [specialInfo_.specialUpgradeItem];
				if (specialLevel >= shopItemUI.specialItem.upgradeCosts.Count) {
					description.text = ArabicFixer.Fix (lockDescription3 + "\n" + lockDescription4);
				} else {
					description.text = ArabicFixer.Fix (info.description);
				}
				break;
			case HelperClasses.ItemTypes.Items:
				title.text = ArabicFixer.Fix (consumableInfo_.consumableName);
				int consumableCount = player.consumablesCurrentlyOwned [consumableInfo_.consumableType];
				if (consumableCount < shopItemUI.consumableItem.consumableLimit) {
					description.text = ArabicFixer.Fix (info.description);
				} else {
					description.text = ArabicFixer.Fix (consumableMaxDescription_1 + "\n" + consumableMaxDescription_2);
				}
				break;
			default:
				description.text = ArabicFixer.Fix (info.description);
				break;
			}
		}
	}

	/// <summary>
	/// Text pieces set in the Inspector. 1 and 2 go around the required level, 3 and 4 form the
	/// maxed-out message, and the consumable pair forms the at-limit message.
	/// </summary>
	public string lockDescription1;
	public string lockDescription2;
	public string lockDescription3;
	public string lockDescription4;
	public string consumableMaxDescription_1;
	public string consumableMaxDescription_2;

	/// <summary>
	/// The item last passed to setGeneralInfo; its description is the fallback text.
	/// </summary>
	ShopItem info;

	/// <summary>
	/// Sets the price, then enables the button only when the player's level reaches lvl, the price
	/// is non-zero and the player has that much money. A price of 0 disables it and replaces its
	/// label with '-'. A consumable at its limit is forced to 0, for example when owning 3 with a
	/// limit of 3.
	/// </summary>
	private void setGoldButton (int price, int lvl)
	{

		ButtonGold buttonGoldInfo = buttonGold.GetComponent<ButtonGold> ();
		buttonGoldInfo.Price = price;

		Player player = MainGameController.Instance.Player;

		switch (currentItemType) {
		case HelperClasses.ItemTypes.Items:
			int consumableCount = player.consumablesCurrentlyOwned [consumableInfo_.consumableType];
			if (consumableCount >= shopItemUI.consumableItem.consumableLimit)
				buttonGoldInfo.Price = 0;
			break;
		}

		// The level check comes first, so a level-gated button keeps its price label even when the
		// price is 0.
		if (MainGameController.Instance.Player.currentLevel < lvl) {
			buttonGoldInfo.IsEnabled = false;
		} else if (buttonGoldInfo.Price == 0) {
			buttonGoldInfo.IsEnabled = false;
			buttonGoldInfo.GetComponentInChildren<UILabel> ().text = "-";
		} else if (buttonGoldInfo.Price > MainGameController.Instance.Player.currentMoney) {
			buttonGoldInfo.IsEnabled = false;
		} else {
			buttonGoldInfo.IsEnabled = true;
		}
	}

	/// <summary>
	/// Follows the same rules as setGoldButton, except that the gem balance is not checked;
	/// buyItemByDimond handles a short balance by sending the player to the bank panel.
	/// </summary>
	private void setDimondButton (int price, int lvl)
	{
		ButtonDimond buttonDimondInfo = buttonDimond.GetComponent<ButtonDimond> ();
		buttonDimondInfo.Price = price;

		Player player = MainGameController.Instance.Player;

		switch (currentItemType) {
		case HelperClasses.ItemTypes.Items:
			int consumableCount = player.consumablesCurrentlyOwned [consumableInfo_.consumableType];
			if (consumableCount >= shopItemUI.consumableItem.consumableLimit)
				buttonDimondInfo.Price = 0;
			break;
		}

		if (MainGameController.Instance.Player.currentLevel < lvl) {
			buttonDimondInfo.IsEnabled = false;
		} else if (buttonDimondInfo.Price == 0) {
			buttonDimondInfo.IsEnabled = false;
			buttonDimondInfo.GetComponentInChildren<UILabel> ().text = "-";
		} else {
			buttonDimondInfo.IsEnabled = true;
		}
	}

	/// <summary>
	/// Shop panels; after a gem purchase the player cannot afford, only the one named PanelBank
	/// stays active.
	/// </summary>
	public List<GameObject> panels;

	/// <summary>
	/// Does nothing when money is short. Otherwise the order is: raise the level or count, deduct,
	/// save the stats and the changed parameter, refresh the shown stats, then reassign the
	/// property so its setter reprices the buttons. Upgrades also broadcast the item's enum name as
	/// a message.
	/// </summary>
	public void buyItemByGold (int price, AudioClip audioClip)
	{
		if (MainGameController.Instance.Player.currentMoney >= price) {
			NGUITools.PlaySound (audioClip);
			switch (currentItemType) {
			case HelperClasses.ItemTypes.BallUpgrades:
				MainGameController.Instance.Player.parameters.ballUpgradeLevels [ballUpgradeInfo_.ballUpgradeItem]++;
				MainGameController.Instance.Player.currentMoney -= price;

				SaveLoadManager.SavePlayerStats ();
				SaveLoadManager.SavePlayerParam (ballUpgradeInfo_.ballUpgradeItem);
				shopManager.showPlayerStats ();
				// Reassigning the same object reruns the setter; at max level both buttons now
				// show '-'.
				BallUpgradeInfo = ballUpgradeInfo_;
				Messenger.Broadcast (ballUpgradeInfo_.ballUpgradeItem.ToString (), MessengerMode.DONT_REQUIRE_LISTENER);
				break;

			case HelperClasses.ItemTypes.SpecialUpgrades:
				MainGameController.Instance.Player.parameters.specialUpgradeLevels[specialInfo_.specialUpgradeItem]++;
				MainGameController.Instance.Player.currentMoney -= price;
				SaveLoadManager.SavePlayerStats ();
				SaveLoadManager.SavePlayerParam (specialInfo_.specialUpgradeItem);
				shopManager.showPlayerStats ();
				SpecialInfo = specialInfo_;
				Messenger.Broadcast (specialInfo_.specialUpgradeItem.ToString (), MessengerMode.DONT_REQUIRE_LISTENER);
				break;

			case HelperClasses.ItemTypes.Items:
				MainGameController.Instance.Player.consumablesCurrentlyOwned [consumableInfo_.consumableType]++;
				MainGameController.Instance.Player.currentMoney -= price;
				SaveLoadManager.SavePlayerStats ();
				SaveLoadManager.SavePlayerParam (consumableInfo_.consumableType);
				shopManager.showPlayerStats ();
				ConsumableInfo = consumableInfo_;
				break;

			// A legend purchase changes no data; only the sound and the refresh below happen.
			case HelperClasses.ItemTypes.Legends:
				break;

			default:
				break;
			}
			// Tile lock flags depend on level and money, so every tile is rechecked.
			// SetTitleAndDescription runs last because it reads this tile's freshly updated
			// upgradeLocked flag.
			GameObject itemsGrid = shopItemUI.shopManager.itemsGrid;
			for (int i = 0; i < itemsGrid.transform.childCount; i++) {
				itemsGrid.transform.GetChild (i).GetComponent<ShopItemUI> ().CheckLock ();
			}
			SetTitleAndDescription ();
		}
	}

	/// <summary>
	/// The gem counterpart of buyItemByGold. Since the diamond button stays enabled for a short gem
	/// balance, the else branch handles unaffordable prices: it re-enables the shop colliders that
	/// ShopItemUI.OnClick turned off, leaves only PanelBank active and closes this pop-up.
	/// </summary>
	public void buyItemByDimond (int price, AudioClip audioClip)
	{
		if (price <= MainGameController.Instance.Player.currentGems) {
			NGUITools.PlaySound (audioClip);
			switch (currentItemType) {
			case HelperClasses.ItemTypes.BallUpgrades:
				MainGameController.Instance.Player.parameters.ballUpgradeLevels [ballUpgradeInfo_.ballUpgradeItem]++;
				MainGameController.Instance.Player.currentGems -= price;
				SaveLoadManager.SavePlayerStats ();
				SaveLoadManager.SavePlayerParam (ballUpgradeInfo_.ballUpgradeItem);
				shopManager.showPlayerStats ();
				BallUpgradeInfo = ballUpgradeInfo_;
				Messenger.Broadcast (ballUpgradeInfo_.ballUpgradeItem.ToString (), MessengerMode.DONT_REQUIRE_LISTENER);
				break;

			case HelperClasses.ItemTypes.SpecialUpgrades:
				MainGameController.Instance.Player.parameters.specialUpgradeLevels[specialInfo_.specialUpgradeItem]++;
				MainGameController.Instance.Player.currentGems -= price;
				SaveLoadManager.SavePlayerStats ();
				SaveLoadManager.SavePlayerParam (specialInfo_.specialUpgradeItem);
				shopManager.showPlayerStats ();
				SpecialInfo = specialInfo_;
				Messenger.Broadcast (specialInfo_.specialUpgradeItem.ToString (), MessengerMode.DONT_REQUIRE_LISTENER);
				break;
			case HelperClasses.ItemTypes.Items:
				MainGameController.Instance.Player.consumablesCurrentlyOwned [consumableInfo_.consumableType]++;
				MainGameController.Instance.Player.currentGems -= price;
				SaveLoadManager.SavePlayerStats ();
				SaveLoadManager.SavePlayerParam (consumableInfo_.consumableType);
				shopManager.showPlayerStats ();
				ConsumableInfo = consumableInfo_;
				break;

			case HelperClasses.ItemTypes.Legends:
				break;

			default:
				break;
			}
		} else {
			shopManager.enableColliders (true);
			foreach (GameObject panel in panels) {
				panel.SetActive (panel.name == "PanelBank");
			}
			gameObject.SetActive (false);
		}

		// Unlike in buyItemByGold, the grid refresh and text rebuild also run after the switch to
		// the bank panel.
		Transform itemsGrid = shopItemUI.shopManager.itemsGrid.transform;
		for (int i = 0; i < itemsGrid.childCount; i++) {
			itemsGrid.GetChild (i).GetComponent<ShopItemUI> ().CheckLock ();
		}
		SetTitleAndDescription ();
	}
}
