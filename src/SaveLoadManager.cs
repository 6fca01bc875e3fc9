/*
 * Stores and restores player progress in Unity's PlayerPrefs. Most data moves between PlayerPrefs
 * and MainGameController.Instance.Player: stats under short constant keys, and upgrade and
 * consumable counts under their enum names. Shop view flags, member id, game version and objective
 * state have their own keys. CheckKeys writes defaults for any missing key, and the Load methods
 * then read the values back. ResetStats clears everything except the member id and reloads scene
 * 0.
 */
using UnityEngine;
using System.Collections.Generic;
using static HelperClasses;

public static class SaveLoadManager 
{

	/// <summary>
	/// Stat keys in PlayerPrefs. Changing one of these strings leaves the value saved under the old
	/// key unread.
	/// </summary>
	const string currentGems   	= "CHM";
	const string currentMoney	= "CM";
	const string currentLevel	= "CL";

	const string totalXp		= "TXP";
	const string totalDistanceTravelled  = "TDT";
    const string bestDistance       = "BD";

	/// <summary>
	/// A missing key reads as 0 from PlayerPrefs, so calling CheckKeys first is what makes a fresh
	/// save start at level 1 instead of 0.
	/// </summary>
	public static void LoadPlayerStats()
	{
		MainGameController.Instance.Player.currentGems = PlayerPrefs.GetInt(currentGems);
		MainGameController.Instance.Player.currentMoney = PlayerPrefs.GetInt(currentMoney);
		MainGameController.Instance.Player.currentLevel = PlayerPrefs.GetInt(currentLevel);
		
		MainGameController.Instance.Player.TotalXpEarned = PlayerPrefs.GetInt(totalXp);
	    MainGameController.Instance.Player.BestDistance = PlayerPrefs.GetFloat(bestDistance);
		MainGameController.Instance.Player.TotalDistanceTravelled = PlayerPrefs.GetFloat(totalDistanceTravelled);
	}

	public static void LoadPlayerParams()
	{
		// The keys are copied into a list first and the values written in a second pass, so the
		// collection isn't changed while its keys are being enumerated. The same two-pass pattern
		// repeats for each collection below.
		List<BallUpgradeItems> keyList = new List<BallUpgradeItems>();
	    
		foreach(BallUpgradeItems key in MainGameController.Instance.Player.parameters.ballUpgradeLevels.Keys)
		{
			keyList.Add(key);
		}
	    
		foreach (BallUpgradeItems key in keyList)
		{
			// An enum member's name is its PlayerPrefs key. Renaming a member orphans its saved
			// value, and the three enums share one key space with the stat keys.
			MainGameController.Instance.Player.parameters.ballUpgradeLevels[key] = PlayerPrefs.GetInt(key.ToString());
		}
	    
		List<SpecialUpgradeItems> keyList2 = new List<SpecialUpgradeItems>();
	    
		foreach(SpecialUpgradeItems key in MainGameController.Instance.Player.parameters.specialUpgradeLevels.Keys)
		{
			keyList2.Add(key);
		}
	    
		foreach (SpecialUpgradeItems key in keyList2)
		{
			MainGameController.Instance.Player.parameters.specialUpgradeLevels[key] = PlayerPrefs.GetInt(key.ToString());
		}
	    
		List<Consumables> keyList3 = new List<Consumables>();
	    
		foreach(Consumables key in MainGameController.Instance.Player.consumablesCurrentlyOwned.Keys)
		{
			keyList3.Add(key);
		}
	    
		foreach (Consumables key in keyList3)
		{
			MainGameController.Instance.Player.consumablesCurrentlyOwned[key] = PlayerPrefs.GetInt(key.ToString());
		}
	}

	/// <summary>
	/// The flag lives under the item name plus "IW". A missing key or a stored 0 gives false, and
	/// any other value gives true.
	/// </summary>
	public static bool LoadShopItemViews(ShopItem shopItem)
	{
		if (PlayerPrefs.HasKey(shopItem.ItemName + "IW"))
		{
			if (PlayerPrefs.GetInt(shopItem.ItemName + "IW") == 0)
				return false;
			else
				return true;
		}
		
		return false;
	}
    
    public static long LoadMemberID()
    {
		if (PlayerPrefs.HasKey("MID"))
			return PlayerPrefs.GetInt("MID");

        return 0;
    }

	/// <summary>
	/// Negative values are saved as 0, so money of -5 is written as 0. The level is also capped at
	/// MaxLevel.
	/// </summary>
	public static void SavePlayerStats()
	{
		PlayerPrefs.SetInt(currentGems, Mathf.Clamp(MainGameController.Instance.Player.currentGems, 0, int.MaxValue));
		PlayerPrefs.SetInt(currentMoney, Mathf.Clamp(MainGameController.Instance.Player.currentMoney, 0, int.MaxValue));

		PlayerPrefs.SetInt(currentLevel, Mathf.Clamp(MainGameController.Instance.Player.currentLevel, 0, MainGameController.Instance.Player.MaxLevel));
		PlayerPrefs.SetInt(totalXp, Mathf.Clamp(MainGameController.Instance.Player.TotalXpEarned, 0, int.MaxValue));

        PlayerPrefs.SetFloat(bestDistance, Mathf.Clamp( MainGameController.Instance.Player.BestDistance,0,float.MaxValue));
		// The total distance is written as is, with no clamp.
		PlayerPrefs.SetFloat(totalDistanceTravelled, MainGameController.Instance.Player.TotalDistanceTravelled);
		
		PlayerPrefs.Save();
	}

	public static void SavePlayerParams()
	{		
		foreach(BallUpgradeItems key in MainGameController.Instance.Player.parameters.ballUpgradeLevels.Keys)
		{
			PlayerPrefs.SetInt(key.ToString(), MainGameController.Instance.Player.parameters.ballUpgradeLevels[key]);
		}
		
		foreach(SpecialUpgradeItems key in MainGameController.Instance.Player.parameters.specialUpgradeLevels.Keys)
		{
			PlayerPrefs.SetInt(key.ToString(), MainGameController.Instance.Player.parameters.specialUpgradeLevels[key]);
		}
		
		foreach(Consumables key in MainGameController.Instance.Player.consumablesCurrentlyOwned.Keys)
		{
			PlayerPrefs.SetInt(key.ToString(), MainGameController.Instance.Player.consumablesCurrentlyOwned[key]);
		}
		
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The level is clamped in memory as well as in storage. A level of 12 becomes 11 in both, and
	/// -1 becomes 0.
	/// </summary>
	public static void SavePlayerParam(BallUpgradeItems upgradeItem)
	{
		MainGameController.Instance.Player.parameters.ballUpgradeLevels[upgradeItem] = Mathf.Clamp(MainGameController.Instance.Player.parameters.ballUpgradeLevels[upgradeItem], 0, 11);
		PlayerPrefs.SetInt(upgradeItem.ToString(), MainGameController.Instance.Player.parameters.ballUpgradeLevels[upgradeItem]);
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Special upgrade levels use the same clamp, with an upper bound of 6.
	/// </summary>
	public static void SavePlayerParam(SpecialUpgradeItems upgradeItem)
	{
		MainGameController.Instance.Player.parameters.specialUpgradeLevels[upgradeItem] = Mathf.Clamp(MainGameController.Instance.Player.parameters.specialUpgradeLevels[upgradeItem], 0, 6);
		PlayerPrefs.SetInt(upgradeItem.ToString(), MainGameController.Instance.Player.parameters.specialUpgradeLevels[upgradeItem]);
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Consumable counts are saved with no clamp.
	/// </summary>
	public static void SavePlayerParam(Consumables consumable)
	{		
		PlayerPrefs.SetInt(consumable.ToString(), MainGameController.Instance.Player.consumablesCurrentlyOwned[consumable]);
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Writes 1 for viewed and 0 otherwise, which is the encoding LoadShopItemViews reads back.
	/// </summary>
	public static void SaveShopItemViews(ShopItem shopItem)
	{
		if (shopItem.viewed == false)
		{
			PlayerPrefs.SetInt(shopItem.ItemName + "IW", 0);
		}
		else
		{
			PlayerPrefs.SetInt(shopItem.ItemName + "IW", 1);
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Stores the enum's integer value, so reordering GameVersions changes what saved numbers mean.
	/// </summary>
	public static void SaveGameVersion(GameVersions gv)
	{
		PlayerPrefs.SetInt("GV", (int)gv);
		PlayerPrefs.Save();
	}

    public static void SaveMemberID(long mID)
    {
		PlayerPrefs.SetInt("MID", (int)mID);
		PlayerPrefs.Save();
    }
	
	/// <summary>
	/// The member id is read before DeleteAll so that it can be written back afterwards. All other
	/// keys, including objectives and shop flags, are erased.
	/// </summary>
	public static void ResetStats()
	{
        long memberId = LoadMemberID();
		PlayerPrefs.DeleteAll();

        SaveMemberID(memberId);
		PlayerPrefs.Save();
		
		SaveGameVersion(GameVersions.NotSet);
		
		
		// These objects are destroyed before scene 0 loads, so their in-memory copies of the
		// erased data are not kept.
		if (MainGameController.Instance != null)
			Object.Destroy(MainGameController.Instance.gameObject);
		
		if (TutorialController.Instance != null)
			Object.Destroy(TutorialController.Instance.gameObject);

		Bazaar_IABAndroidManager bazaarMan = GameObject.FindObjectOfType<Bazaar_IABAndroidManager>();
		if (bazaarMan != null) {
			// Only the component is destroyed here, not its GameObject.
			GameObject.Destroy(bazaarMan); 
		}
		
		
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Writes defaults only for keys that are absent, so existing progress is never overwritten.
	/// The level defaults to 1 and everything else to 0. This needs MainGameController.Instance and
	/// its Player dictionaries to exist already.
	/// </summary>
	public static void CheckKeys()
	{
		if (!PlayerPrefs.HasKey(currentGems))
		{
			PlayerPrefs.SetInt(currentGems, 0);
		}

		if (!PlayerPrefs.HasKey(currentMoney))
		{
			PlayerPrefs.SetInt(currentMoney, 0);
		}

		if (!PlayerPrefs.HasKey(currentLevel))
		{
			PlayerPrefs.SetInt(currentLevel, 1);
		}

		if (!PlayerPrefs.HasKey(totalXp))
		{
			PlayerPrefs.SetInt(totalXp, 0);
		}

		if (!PlayerPrefs.HasKey(bestDistance))
		{
			PlayerPrefs.SetFloat(bestDistance, 0f);
		}

		if (!PlayerPrefs.HasKey(totalDistanceTravelled))
		{
			PlayerPrefs.SetFloat(totalDistanceTravelled, 0f);
		}
		
		
		// Only enum members already present as dictionary keys get a default.
		foreach(BallUpgradeItems key in MainGameController.Instance.Player.parameters.ballUpgradeLevels.Keys)
		{
			if (!PlayerPrefs.HasKey(key.ToString()))
			{
				PlayerPrefs.SetInt(key.ToString(), 0);
			}
		}
		
		foreach(SpecialUpgradeItems key in MainGameController.Instance.Player.parameters.specialUpgradeLevels.Keys)
		{
			if (!PlayerPrefs.HasKey(key.ToString()))
			{
				PlayerPrefs.SetInt(key.ToString(), 0);
			}
		}
		
		foreach(Consumables key in MainGameController.Instance.Player.consumablesCurrentlyOwned.Keys)
		{
			if (!PlayerPrefs.HasKey(key.ToString()))
			{
				PlayerPrefs.SetInt(key.ToString(), 0);
			}
		}
		
		PlayerPrefs.Save();
	}

    //Objectives

    public static int LoadObjectives()
    {
        if (PlayerPrefs.HasKey("ObjectivePackNumber"))
        {
            return PlayerPrefs.GetInt("ObjectivePackNumber");
        }
        else
        {
            SaveObjectives(0);
            return 0;
        }
    }

    public static void SaveObjectives(int _packNumber)
    {
        PlayerPrefs.SetInt("ObjectivePackNumber",_packNumber);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Expects the current objective set to hold at least three objectives. Each one gets a
    /// completion flag (1 or 0) and a progress count.
    /// </summary>
    public static void SaveCurrentObjectives()
    {
        int b = ObjectiveManager.Instance.GetCurrentObjectives().objectives[0].isComplete ? 1 : 0;
        PlayerPrefs.SetInt("Objective0",b);
        PlayerPrefs.SetInt("Objective0Done",ObjectiveManager.Instance.GetCurrentObjectives().objectives[0].currentAmountDone);

        b = ObjectiveManager.Instance.GetCurrentObjectives().objectives[1].isComplete ? 1 : 0;
        PlayerPrefs.SetInt("Objective1", b);
        PlayerPrefs.SetInt("Objective1Done", ObjectiveManager.Instance.GetCurrentObjectives().objectives[1].currentAmountDone);

        b = ObjectiveManager.Instance.GetCurrentObjectives().objectives[2].isComplete ? 1 : 0;
        PlayerPrefs.SetInt("Objective2", b);
        PlayerPrefs.SetInt("Objective2Done", ObjectiveManager.Instance.GetCurrentObjectives().objectives[2].currentAmountDone);

        PlayerPrefs.Save();
    }
    /// <summary>
    /// A field is overwritten only when its key exists, so before the first save the objectives
    /// keep their in-memory values.
    /// </summary>
    public static void LoadCurrentObjectives()
    {        
        if (PlayerPrefs.HasKey("Objective0"))
        {
            ObjectiveManager.Instance.GetCurrentObjectives().objectives[0].isComplete = PlayerPrefs.GetInt("Objective0") != 0;
        }
        if (PlayerPrefs.HasKey("Objective0Done"))
        {
            ObjectiveManager.Instance.GetCurrentObjectives().objectives[0].currentAmountDone = PlayerPrefs.GetInt("Objective0Done");
        }
        if (PlayerPrefs.HasKey("Objective1"))
        {
            ObjectiveManager.Instance.GetCurrentObjectives().objectives[1].isComplete = PlayerPrefs.GetInt("Objective1") != 0;
        }
        if (PlayerPrefs.HasKey("Objective1Done"))
        {
            ObjectiveManager.Instance.GetCurrentObjectives().objectives[1].currentAmountDone = PlayerPrefs.GetInt("Objective1Done");
        }
        if (PlayerPrefs.HasKey("Objective2"))
        {
            ObjectiveManager.Instance.GetCurrentObjectives().objectives[2].isComplete = PlayerPrefs.GetInt("Objective2") != 0;
        }
        if (PlayerPrefs.HasKey("Objective2Done"))
        {
            ObjectiveManager.Instance.GetCurrentObjectives().objectives[2].currentAmountDone = PlayerPrefs.GetInt("Objective2Done");
        }
    }

    /// <summary>
    /// The bool is stored as its string form, "True" or "False".
    /// </summary>
    public static void SaveKeyWithString(string key, bool value)
    {
        PlayerPrefs.SetString(key, value.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns whether the key exists, not its stored value. A key saved with false still gives
    /// true.
    /// </summary>
    public static bool LaodKeyWithString(string key)
    {
        if (PlayerPrefs.HasKey(key)) return true;
        return false;
    }

    /// <summary>
    /// No Save call follows, so the deletion is written to disk by a later Save.
    /// </summary>
    public static void RemoveKeyWithString(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
            
        }
    }
}
