/*
 * Puts a player in the shop with chosen gold, gems, side and extra prefs through the Shop helper,
 * then buys through the item popup and the bank. Tiles are picked by clone name with an optional
 * #n, and categories as Category(Clone)#n. A refused click comes back as the host's "has its
 * collider off" message, which is how locked, unaffordable or maxed buttons are checked. Results
 * are read from the prefs and show dumps, from heard messages and from the ShopManager found in
 * the scene.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop after a first shot: tiles, the item popup, the gem bank.</summary>
	public class ShopTests
	{
		/// <summary>
		/// CM carries the gold and CHM the gems, and jumpToShop makes the Play below open the shop
		/// instead of a first shot.
		/// </summary>
		static HostRun Shop(int gold, int gems, int side = 0, string prefs = "")
		{
			var run = new HostRun("int\tGV\t" + side + "\nint\tjumpToShop\t1\nint\tCM\t" + gold + "\nint\tCHM\t" + gems + "\n" + prefs);
			run.Run("wait 1", "click Play", "wait 1");
			return run;
		}

		[Fact]
		public void TheShopShowsTheStatsAndItsCategoriesSwitchTheTiles()
		{
			using (var run = Shop(500, 3))
			{
				var screen = run.Host.Run("show");
				Assert.Contains("state: Shop", screen);
				Assert.Contains("UI Root/ShopMenu/Gold: 500", screen);
				Assert.Contains("UI Root/ShopMenu/Gems: 3", screen);
				Assert.Contains("UI Root/ShopMenu/ShopPanel/Category: " + ArabicSupport.ArabicFixer.Fix("ارتقاي توپ"), screen);
				Assert.Contains("Item(Clone)/Image: maxspeed", screen);
				// The gold upgrade needs level 3: its tile is locked.
				Assert.Contains("Item(Clone)/Image: gold\nUI Root/ShopMenu/ShopPanel/ItemsPanel/Items/Item(Clone)/Lock: lock", screen);

				// The second category holds the specials, kite first, and replaces the ball
				// upgrade tiles.
				run.Run("click Category(Clone)#2");
				screen = run.Host.Run("show");
				Assert.Contains("Item(Clone)/Image: kite", screen);
				Assert.DoesNotContain("Item(Clone)/Image: maxspeed", screen);
				Assert.Contains("UI Root/ShopMenu/ShopPanel/Category: " + ArabicSupport.ArabicFixer.Fix("ويژه ها"), screen);

				Assert.DoesNotContain("KiteIW=1", run.Host.Run("prefs"));
				// Opening the kite's popup stores KiteIW=1, which was absent before.
				run.Run("click Item(Clone)");
				Assert.Contains("KiteIW=1", run.Host.Run("prefs"));
			}
		}

		[Fact]
		public void GoldBuysALevelOrAnItemAndTooLittleOrAMaxedOneBuysNothing()
		{
			using (var run = Shop(400, 0))
			{
				var heard = HostRun.Listen("maxSpeedLvl", "kite");
				// The first tile is maxspeed at 100 gold: 400 becomes 300, and the next level is
				// priced 200.
				run.Run("click Item(Clone)", "click ButtonGold");
				var screen = run.Host.Run("show");
				Assert.Contains("money: 300", screen);
				Assert.Contains("UI Root/ShopMenu/ItemPopUp/ButtonGold/Price: 200", screen);
				Assert.Contains("maxSpeedLvl=1", run.Host.Run("prefs"));

				// The kite costs 120 here: 300 becomes the 180 that the next comment starts from.
				run.Run("click Close", "click Category(Clone)#2", "click Item(Clone)", "click ButtonGold");
				Assert.Contains("kite=1", run.Host.Run("prefs"));
				Assert.Equal(new[] { "maxSpeedLvl", "kite" }, heard);
				// 180 gold left, the next kite level costs 240.
				Assert.Equal("ButtonGold has its collider off", run.Host.Run("click ButtonGold"));

				// Three clicks on the third category's first item buy two slam potions, 150 gold
				// in all from 180 to 30; even with 1000 gold the popup then shows no price and a
				// fixed description, so two is the most held.
				run.Run("click Close", "click Category(Clone)#3", "click Item(Clone)");
				for (int i = 0; i < 3; i++) run.Host.Run("click ButtonGold");
				screen = run.Host.Run("show");
				Assert.Contains("slamPotion=2", run.Host.Run("prefs"));
				Assert.Contains("money: 30", screen);
				MainGameController.Instance.Player.currentMoney = 1000;
				run.Run("click Close", "click Item(Clone)", "click ButtonGold");
				screen = run.Host.Run("show");
				Assert.Contains("UI Root/ShopMenu/ItemPopUp/ButtonGold/Price: -", screen);
				Assert.Contains("UI Root/ShopMenu/ItemPopUp/Description: " + ArabicSupport.ArabicFixer.Fix("بيشتر از اين\nنمي تواني داشته باشي"), screen);
			}
			// A ball upgrade at its top level cannot be opened, before or after another popup, shown
			// or hidden while that popup was open.
			using (var run = Shop(400, 0, 0, "int\tmaxSpeedLvl\t11\n"))
			{
				// maxSpeedLvl 11 keeps the first tile's collider off at the start, after another
				// tile's popup is closed, and after a trip to another category and back.
				Assert.Equal("Item(Clone) has its collider off", run.Host.Run("click Item(Clone)"));
				run.Run("click Item(Clone)#2", "click Close");
				Assert.Equal("Item(Clone) has its collider off", run.Host.Run("click Item(Clone)"));
				run.Run("click Category(Clone)#2", "click Item(Clone)", "click Close", "click Category(Clone)#1");
				Assert.Equal("Item(Clone) has its collider off", run.Host.Run("click Item(Clone)"));
			}
		}

		[Fact]
		public void EveryUpgradeTheGameReadsIsSoldABoughtSpecialComesAndBounceCountsForItsObjective()
		{
			// ObjectivePackNumber 2 is the pack in which the bounce purchase counts as Objective1.
			using (var run = new HostRun("int\tGV\t0\nint\tjumpToShop\t1\nint\tCM\t100\nint\tCHM\t3\nint\tObjectivePackNumber\t2\n"))
			{
				run.Run("wait 1", "click Play", "wait 1");
				var shop = Object.FindObjectOfType<ShopManager>();
				// Every value of the BallUpgradeItems and SpecialUpgradeItems enums must have an
				// entry in the shop's arrays.
				Assert.Equal(System.Enum.GetValues(typeof(HelperClasses.BallUpgradeItems)).Length, shop.ballUpgrades.Length);
				Assert.Equal(System.Enum.GetValues(typeof(HelperClasses.SpecialUpgradeItems)).Length, shop.specialUpgrades.Length);
				// The third special is bought with gems through ButtonDimond, giving LampardLvl=1.
				run.Run("click Category(Clone)#2", "click Item(Clone)#3", "click ButtonDimond");
				Assert.Contains("LampardLvl=1", run.Host.Run("prefs"));
				// The fifth ball upgrade costs gold and is bounce, which also sets Objective1 to
				// 1.
				run.Run("click Close", "click Category(Clone)#1", "click Item(Clone)#5", "click ButtonGold");
				var prefs = run.Host.Run("prefs");
				Assert.Contains("bounceLvl=1", prefs);
				Assert.Contains("Objective1=1", prefs);

				// Spawned watches the next fifteen seconds of the shot; with only Lampard bought,
				// its clone is the only special that comes.
				run.Run("click Close", "click PlayButton", "wait 1", "tap");
				Assert.Equal("Lampard(Clone)", SpecialTests.Spawned(run));
			}
		}

		[Fact]
		public void GemsBuyAndTooFewOpenTheBank()
		{
			using (var run = Shop(0, 3))
			{
				// The rocket costs 2 gems, so 3 become 1; a second buy with too few gems spends
				// nothing, closes the popup and the shop panel, and opens the bank.
				run.Run("click Category(Clone)#3", "click Item(Clone)#2", "click ButtonDimond");
				Assert.Contains("rocket=1", run.Host.Run("prefs"));
				Assert.Contains("gems: 1", run.Host.Run("show"));
				run.Run("click ButtonDimond");
				var screen = run.Host.Run("show");
				Assert.Contains("gems: 1", screen);
				Assert.DoesNotContain("UI Root/ShopMenu/ItemPopUp/", screen);
				Assert.Contains("UI Root/ShopMenu/PanelBank/Grid/BankItem(Clone)", screen);
				Assert.DoesNotContain("UI Root/ShopMenu/ShopPanel/", screen);
			}
		}

		[Fact]
		public void TheBankOffersSixItemsAndAnUnpaidPurchaseAddsNoGems()
		{
			using (var run = Shop(0, 1))
			{
				// Splitting the dump on the label and subtracting one counts its occurrences: all
				// six bank items carry that label.
				run.Run("click Menubank");
				var screen = run.Host.Run("show");
				var label = ArabicSupport.ArabicFixer.Fix("10 الماس\n1000 تومان");
				Assert.Equal(6, screen.Split("BankItem(Clone)/Label: " + label).Length - 1);
				// Unpaid, item #4 adds nothing; paid, it raises the gems from 1 to 11, so it is
				// worth 10.
				run.Run("click BankItem(Clone)#4");
				screen = run.Host.Run("show");
				Assert.Contains("gems: 1", screen);

				// The paid flag is set for this one click and cleared in finally, so a failing
				// click cannot leave it on for later tests.
				Bazaar_IABAndroidManager.SetPaidForTest(true);
				try { run.Run("click BankItem(Clone)#4"); }
				finally { Bazaar_IABAndroidManager.SetPaidForTest(false); }
				Assert.Contains("CHM=11", run.Host.Run("prefs"));
			}
		}

		[Fact]
		public void TheBlueSideWearsTheBlueShopSkin()
		{
			// GV 1 gives the gem and play buttons, and the tiles of another category, the shop's
			// blueAtlas.
			using (var run = Shop(0, 0, 1))
			{
				var shop = Object.FindObjectOfType<ShopManager>();
				Assert.Same(shop.blueAtlas, shop.gemButton.atlas);
				Assert.Same(shop.blueAtlas, shop.playButton.atlas);
				run.Run("click Category(Clone)#2");
				Assert.Same(shop.blueAtlas, GameHost.Find("Item(Clone)#1").GetComponentInChildren<UISlicedSprite>().atlas);
			}
		}
	}
}
