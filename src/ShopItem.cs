/*
 * Serializable data records for shop items. ShopItem carries the shared display fields and type
 * tag, each subclass adds its cost data, and UpgradeStats holds one step's gold, hard-money and
 * player-level price.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public abstract class ShopItem
{
	public string ItemName;
	public string description;
	public HelperClasses.ItemTypes ItemType;
	public string itemImageName;
	public bool viewed;
	public bool isNewlyAvailabe;

}

[Serializable]
public class BallUpgrade : ShopItem
{
	public string upgradeName;
	/// <summary>
	/// Indexed by the current upgrade level; its Count is the number of buyable steps, and at or
	/// past it the item is maxed.
	/// </summary>
	public List<UpgradeStats> upgradeCosts;
	public HelperClasses.BallUpgradeItems ballUpgradeItem;
}

[Serializable]
public class Training : ShopItem
{
	public UpgradeStats PurchaseCost;
}

[Serializable]
public class SpecialUpgrade : ShopItem
{
	
	public string upgradeName;

	public List<UpgradeStats> upgradeCosts;
	public HelperClasses.SpecialTypes specialType;
	public HelperClasses.SpecialUpgradeItems specialUpgradeItem;

}

[Serializable]
public class GearItem : ShopItem
{
	public UpgradeStats PurchaseCost;
}

[Serializable] 
public class ConsumableItem : ShopItem
{
	public string consumableName;
	/// <summary>
	/// Indexed by owned count, with the last entry reused past the end; consumableLimit caps how
	/// many can be bought.
	/// </summary>
	public List<UpgradeStats> PurchaseCost;
	public HelperClasses.Consumables consumableType;
	public int consumableLimit;
}

[Serializable]
public class LegendItem : ShopItem
{
	public UpgradeStats PurchaseCost;
}

[Serializable]
public class BankItemIcon : ShopItem
{
	public UpgradeStats PurchaseCost;
}


[Serializable]
public class UpgradeStats
{
	public int moneyRequiredToUpgrade;
	public int hardMoneyRequiredToUpgrade;
	public int levelRequiredToUpgrade;
}

public class UpgradeValues<T>
{
	public T value;
}
