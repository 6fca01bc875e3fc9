/*
 * Gathers the shared enums for game, ball, keeper and avatar states, upgrades, versions,
 * consumables, money and shop item kinds. It also has two helpers: one maps a special type to its
 * upgrade item, and the other lists the shop items whose level requirement the player has just
 * reached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class HelperClasses
{
    public enum BackTypes
    {
        lvlUp,
        ShopBack,
        YesNoPopUp
    }

    public enum MainGameManagerStates
    {
        GameStart,
        Paused,
        Loading,
        Play,
        EndResults,
        /// <summary>
        /// In this state InputManager can send TAP on every frame a finger is down, and holds never
        /// start.
        /// </summary>
        Launch,
        Shop,
    }

    public enum BallStates
    {
        Idle,
        BasicHorizontalMovement,
        Rise,
        Fall,
        HitGround,
        HitObject,
        ShotEnded,
        Slam,
        SlamRise,
        SpecialControlled,
        GoalKeeperChallenge
    }

    public enum BallUpgradeItems
    {
        speedPenaltyLvl,
        slamLvl,
        bounceLvl,
        maxSpeedLvl,
        launchSpeed,
        goalKeeper,
        xp,
        gold,
        spawnChance
    }

    public enum SpecialUpgradeItems
    {
        kageroYougaLvl,
        BooghAliLvl,
        LampardLvl,
        motorFanLvl,
        kite
    }

    public enum SpawnerSides
    {
        Right,
        Left
    }

    public enum DefenderTypes
    {
        Normal,
        NormalAir,
        Bully,
        Bouncy,
        ColorBucket,
        Kafash,
        Brancard,
        FlyingGem
    }

    public enum playerAvatarStates
    {
        Idle,
        Shoot,
        Run,
        RunForHeadStart,
        Volley
    }

    public enum GoalKeeperStates
    {
        Idle,
        Init,
        ShootStart,
        BallShot,
        KeeperJump,
        Resistance,
        Goal,
        KeeperSaved
    }

    /// <summary>
    /// Other scripts pick blue materials, sprites and atlases for Esteghlal, while Perspolis and
    /// NotSet share the default look.
    /// </summary>
    public enum GameVersions
    {
        Perspolis,
        Esteghlal,
        NotSet
    }

    public enum SpecialTypes
    {
        MiroslavKlose,
        KakeroYuga,
        Lampard,
        MotorFan,
        BooghAli,
        Kite
    }

    public enum Consumables
    {
        slamPotion,
        mine,
        rocket
    }

    public enum MoneyTypes
    {
        Money,
        HardMoney
    }

    public enum ItemTypes
    {
        BallUpgrades,
        SpecialUpgrades,
        Items,
        Legends
    }

    /// <summary>
    /// MiroslavKlose has no case, so it and any other unlisted value fall to the default and return
    /// kageroYougaLvl.
    /// </summary>
    public static SpecialUpgradeItems FindSpecialUpgradeData(SpecialTypes specialType)
    {
        switch (specialType)
        {
            case SpecialTypes.KakeroYuga:
                return SpecialUpgradeItems.kageroYougaLvl;
            case SpecialTypes.Lampard:
                return SpecialUpgradeItems.LampardLvl;
            case SpecialTypes.MotorFan:
                return SpecialUpgradeItems.motorFanLvl;
            case SpecialTypes.BooghAli:
                return SpecialUpgradeItems.BooghAliLvl;
            case SpecialTypes.Kite:
                return SpecialUpgradeItems.kite;
            default:
                return SpecialUpgradeItems.kageroYougaLvl;
        }
    }

    /// <summary>
    /// Messenger message names; each member's name is the message.
    /// </summary>
    public enum GameMessages
    {
        BeatKeeper
    }

    public enum Legends
    {
        Midfielder,
        Striker,
        GK
    }

    /// <summary>
    /// An item counts only when a required level equals the player's current level exactly, so
    /// items unlocked at earlier levels are left out. Ball and special upgrades qualify if any cost
    /// tier matches; legends qualify only through their purchase cost, and results come in that
    /// order. At level 5, a ball upgrade with tiers requiring 3 and 5 is listed once, and a legend
    /// requiring 4 is not listed.
    /// </summary>
    public static List<ShopItem> findNewlyUnlockedItems(ShopManager shop)
    {
        List<ShopItem> newlyUnlockedItems = new List<ShopItem>();
        newlyUnlockedItems.AddRange(shop.ballUpgrades.Where(b => b.upgradeCosts.Any(u => u.levelRequiredToUpgrade == MainGameController.Instance.Player.currentLevel)).ToArray());
        newlyUnlockedItems.AddRange(shop.specialUpgrades.Where(b => b.upgradeCosts.Any(u => u.levelRequiredToUpgrade == MainGameController.Instance.Player.currentLevel)).ToArray());
        newlyUnlockedItems.AddRange(shop.legends.Where(b => b.PurchaseCost.levelRequiredToUpgrade == MainGameController.Instance.Player.currentLevel).ToArray());
        return newlyUnlockedItems;
    }
}
