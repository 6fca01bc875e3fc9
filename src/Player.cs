/*
 * Holds one player's progress in memory: money, gems, XP, distances, goalkeeper index, upgrade
 * levels and owned consumables, with some values derived on read. LoadPlayer creates the parameter
 * and consumable dictionaries with every known key set to 0. Readers such as CurrentRunXpEarned
 * and Special's speed boost and gold payout index those dictionaries by key, so LoadPlayer has to
 * run before any of them.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Player {

    /// <summary>
    /// This class contains the main player values such as money and xp...
    /// Other classes should communicate with this class only to access these values
    /// </summary>
    public int MaxLevel = 30;
    private int currentLevel_;

    /// <summary>
    /// Upgrade levels keyed by item; these levels index multiplier tables such as xpMultiplier,
    /// goldMultiplier and specialLevelSpeedBoost.
    /// </summary>
    public class playerParams
    {
        public Dictionary<HelperClasses.BallUpgradeItems, int> ballUpgradeLevels;
        public Dictionary<HelperClasses.SpecialUpgradeItems, int> specialUpgradeLevels;
    }

    public playerParams parameters;

    public float TotalDistanceTravelled;
    public float CurrentRunDistanceTravelled;
    public float BestDistance;

    public int TotalXpEarned;


    public int currentRunDefendersHitted;
    public int currentGoalKeeperIndex_;

    public int currentLevel
    {
        get { return currentLevel_; }
        // Stored clamped to 0..30, so 35 is kept as 30 and -2 as 0.
        set { currentLevel_ = Mathf.Clamp(value, 0, 30); }
    }
    /// <summary>
    /// Distance is multiplied by a constant from gameManager to get Real Score
    /// </summary>
    public float AdjustedBestDistance { get { return BestDistance / 60; } }
    /// <summary>
    /// xp is from DistanceTravelled and players you defeated
    /// </summary>
    public int CurrentRunXpEarned
    {
        get
        {
            // Multiplier from the XP upgrade level times distance and defender XP, truncated.
            // Example: multiplier 1.2, distance 100 at 0.5 and 4 defenders at 10 give 1.2 × 90 =
            // 108.
            return (int)(MainGameController.Instance.xpMultiplier[parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.xp]] *
                (CurrentRunDistanceTravelled * MainGameController.Instance.DistanceXpMultiplier
                                    + currentRunDefendersHitted * MainGameController.Instance.DefenderXpMultiplier));
        }
    }
    public int currentGoalKeeperIndex
    {
        get
        {
            // Reads are capped at 7 while the stored value is not: stored 9 reads as 7 here and as
            // 9 through realCurrentGoalKeeperIndex.
            return currentGoalKeeperIndex_ <= 7 ? currentGoalKeeperIndex_ : 7;
        }
        set
        {
            currentGoalKeeperIndex_ = value;
        }
    }
    /// <summary>
    /// get the real index
    /// </summary>
    public int realCurrentGoalKeeperIndex
    {
        get
        {
            return currentGoalKeeperIndex_;
        }
    }

    public int currentMoney;
    public int moneyEarnedThisRound;

    public int currentGems;
    public int gemsEarnedThisRound;

    public Dictionary<HelperClasses.Consumables, int> consumablesCurrentlyOwned;
    
    #region Comunication

    public void AddXP(int _xp)
    {
        // No cap, and a negative argument lowers the total.
        TotalXpEarned += _xp;
    }
    public void AddGold(int _gold)
    {
        currentMoney += _gold;
        // Money never goes negative: 50 plus AddGold(-80) leaves 0.
        if (currentMoney < 0)
            currentMoney = 0;
    }
    #endregion

    void Start()
    {
        LoadPlayer();
        // MaxLevel is set only after loading, from the table's length.
        MaxLevel = MainGameController.Instance.XPNeedToLevelUp.Length;
    }

    #region STOMP

    public void LoadPlayer()
    {
        // Replaces every dictionary, discarding earlier levels and consumables; the Add calls
        // cannot hit duplicate keys on the new dictionaries.
        parameters = new playerParams();
        parameters.ballUpgradeLevels = new Dictionary<HelperClasses.BallUpgradeItems, int>();
        parameters.specialUpgradeLevels = new Dictionary<HelperClasses.SpecialUpgradeItems, int>();
        consumablesCurrentlyOwned = new Dictionary<HelperClasses.Consumables, int>();
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.bounceLvl, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.launchSpeed, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.maxSpeedLvl, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.slamLvl, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.speedPenaltyLvl, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.goalKeeper, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.xp, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.gold, 0);
        parameters.ballUpgradeLevels.Add(HelperClasses.BallUpgradeItems.spawnChance, 0);

        parameters.specialUpgradeLevels.Add(HelperClasses.SpecialUpgradeItems.BooghAliLvl, 0);
        parameters.specialUpgradeLevels.Add(HelperClasses.SpecialUpgradeItems.kageroYougaLvl, 0);
        parameters.specialUpgradeLevels.Add(HelperClasses.SpecialUpgradeItems.LampardLvl,0); 
        parameters.specialUpgradeLevels.Add(HelperClasses.SpecialUpgradeItems.motorFanLvl, 0);
        parameters.specialUpgradeLevels.Add(HelperClasses.SpecialUpgradeItems.kite, 0);

        consumablesCurrentlyOwned.Add(HelperClasses.Consumables.slamPotion, 0);
        consumablesCurrentlyOwned.Add(HelperClasses.Consumables.mine, 0);
        consumablesCurrentlyOwned.Add(HelperClasses.Consumables.rocket, 0);
    }

    #endregion
}
