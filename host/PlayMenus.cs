/*
 * Adds the play scene's menus to the UI that PlayScene.Build has already created and wires their
 * components to one another. Build reads the UIManager fields that PlayScene fills before calling
 * it, and finds the ButtonUseGem child under the revive menu by name. The end screen and the
 * objectives panel each get their own three objective rows from ObjectiveRows but share one skip
 * popup. Shop prices come from Costs. The last step gathers the menu buttons' colliders into a
 * list that the shop holds and that the skip popup copies.
 */
using System.Collections.Generic;
using System.Linq;
using SuperShoot.LeaderBoard;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// The play scene's menus: the revive offer, the end screen with its level-up and skip popups,
	/// the shop with its item popup and bank, the objectives panel and the leaderboard panel.
	/// </summary>
	public static class PlayMenus
	{
		/// <summary>
		/// Creates the widget through Widget and sets its text, which is empty by default, so every
		/// label here starts with a defined string.
		/// </summary>
		static UILabel Label(string name, Transform parent, string text = "")
		{
			var label = Widget<UILabel>(name, parent);
			label.text = text;
			return label;
		}

		/// <summary>
		/// Step i, counted from 0, costs gold*(i+1) and gems*(i+1) and needs level
		/// firstLevel+levelStep*i. Costs(11, 100, 2, 1, 1) runs from 100 gold, 2 gems, level 1 up
		/// to 1100 gold, 22 gems, level 11. Costs(2, 200, 4, 3, 3) gives only two steps, 200 and
		/// 400 gold at levels 3 and 6.
		/// </summary>
		static List<UpgradeStats> Costs(int count, int gold, int gems, int firstLevel, int levelStep)
		{
			return Enumerable.Range(0, count).Select(i => new UpgradeStats
				{ moneyRequiredToUpgrade = gold * (i + 1), hardMoneyRequiredToUpgrade = gems * (i + 1), levelRequiredToUpgrade = firstLevel + levelStep * i }).ToList();
		}

		/// <summary>Three objective rows, each with its two labels, skip button and done mark.</summary>
		static ObjectiveHandler[] ObjectiveRows(Transform parent, PopUpSkipHandler skip, EndLevelScreen els, PanelObjectiveHandler poh)
		{
			// Rows are numbered 1 to 3, both in ObjectiveViewerNo and in the Number label. The end
			// screen passes itself and a null panel; the objectives panel passes null and itself.
			// Each row set is thus tied to one owner, while both use the same skip popup.
			return Enumerable.Range(1, 3).Select(i =>
			{
				var row = Make("Objective" + i, parent).AddComponent<ObjectiveHandler>();
				row.ObjectiveViewerNo = i;
				Label("Number", row.transform, i.ToString());
				row.objDescription = Label("Description", row.transform);
				var button = Button("Skip", row.transform);
				row.b = button.AddComponent<UIButton>();
				// Every row's skip button points at the one shared popup passed in.
				var skipButton = button.AddComponent<ButtonSkipObj>();
				skipButton.ppsh = skip;
				skipButton.poh = poh;
				row.els = els;
				row.done = Widget<UISprite>("Done", row.transform);
				row.done.spriteName = "done";
				return row;
			}).ToArray();
		}

		public static void Build(UIManager manager, UIAtlas blueAtlas, string leaderboardUrl)
		{
			// Every object made here hangs under the UI root, except the billing object made as a
			// root further down.
			var ui = manager.transform;

			// The revive offer: its gem button, the end button and the six second timer.
			var useGem = manager.ReviveMenu.transform.FindChild("ButtonUseGem").gameObject.AddComponent<UseGemForAbedzadeh>();
			useGem.notEnoughLabel = PlayScene.NotEnough(manager.ReviveMenu.transform);
			var end = manager.GKEndBtn.gameObject.AddComponent<SkipToEndScreen>();
			// The timer label's component is handed the SkipToEndScreen added to the end button on
			// the line above, so that line must run first.
			Label("Timer", manager.ReviveMenu.transform).gameObject.AddComponent<AbedzadehTimer>().ske = end;

			// The objective skip popup, shared by the end screen and the objectives panel.
			var skip = Make("PopUpSkip", ui, active: false).AddComponent<PopUpSkipHandler>();
			skip.description = Label("Description", skip.transform);
			skip.descr1 = "اين هدف را با";
			skip.diamond = "الماس";
			skip.descr2 = "رد مي كني؟";
			skip.back = Widget<UITexture>("Back", skip.transform);
			skip.yesButton = Button("Yes", skip.transform).AddComponent<UIButton>();
			skip.yesButton.gameObject.AddComponent<PopUpSkipYes>().ppsh = skip;
			Button("No", skip.transform).AddComponent<PopUpSkipNo>().ppsh = skip;
			// Starts empty and is filled at the very end of Build from the shop's collider list.
			skip.colliders = new List<BoxCollider>();

			// The end screen: its first child is the panel that ShowEndLevelResults shows.
			var endObject = Make("EndLevelScreen", ui, "ENDGAMESCREEN");
			endObject.AddComponent<AudioSource>();
			var els = endObject.AddComponent<EndLevelScreen>();
			els.enabled = false;
			var panel = Make("Panel", endObject.transform, active: false);
			// A blank one-second clip named ObjectivePanel, with no events.
			PlayScene.Clips(panel, ("ObjectivePanel", 1, null));
			els.panel = panel;
			els.back = Widget<UITexture>("Back", panel.transform);
			els.money = Label("Money", panel.transform);
			els.distance = Label("Distance", panel.transform);
			els.highScore = Label("HighScore", panel.transform);
			els.currentLevel = Label("Level", panel.transform);
			els.xp = Label("XP", panel.transform);
			els.xpBar = Widget<UIFilledSprite>("XPBar", panel.transform);
			els.xpBar.spriteName = "xpbar";
			els.objectivePanel = Make("Objectives", panel.transform);
			// A blank 2.2 second clip named Objectives on the objective area.
			PlayScene.Clips(els.objectivePanel, ("Objectives", 2.2f, null));
			var rows = ObjectiveRows(els.objectivePanel.transform, skip, els, null);
			els.objHandler1 = rows[0];
			els.objHandler2 = rows[1];
			els.objHandler3 = rows[2];
			els.packReward = Label("PackReward", els.objectivePanel.transform);
			// A straight line from (0, 0) to (1, 1).
			els.goldAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			els.endLevelSFXs = new EndLevelAudios { coinLoop = Clip("coinLoop"), coinEnd = Clip("coinEnd"), xpLoop = Clip("xpLoop"), lvlUp = Clip("lvlUp") };
			// Starts hidden; the Play button holds a reference to it.
			var loading = Widget<UISprite>("Loading", panel.transform);
			loading.spriteName = "loading";
			loading.gameObject.SetActive(false);
			Button("Play", panel.transform).AddComponent<PlayButton>().loading = loading;

			// An inactive popup under the end-screen panel. Its UnlockedItem template carries only
			// a UISprite, and its close button points back at the popup.
			var levelUp = Make("LevelUpPopUp", panel.transform, active: false).AddComponent<LevelUpPopUpManager>();
			els.lvlUpMenu = levelUp.gameObject;
			levelUp.grid = Make("Grid", levelUp.transform).AddComponent<UIGrid>();
			levelUp.back = Widget<UITexture>("Back", levelUp.transform);
			var close = Button("Close", levelUp.transform);
			levelUp.button = close.AddComponent<UIButton>();
			close.AddComponent<LevelUpPopUpClose>().lvlPanel = levelUp;
			levelUp.levelUpUpdate = Runtime.MakePrefab(new GameObject("UnlockedItem"));
			levelUp.levelUpUpdate.AddComponent<UISprite>();

			// The shop: menu buttons, categories and tiles, the item popup and the bank.
			var shop = manager.ShopMenu.AddComponent<ShopManager>();
			// The level-up popup is linked to the shop component added on the line above.
			levelUp.shopManager = shop;
			var shopPanel = manager.ShopPanel.transform;
			// RedAtlas and GeneralAtlas are looked up here and BlueAtlas comes in from PlayScene;
			// the same three go to the item tiles and the item popup.
			shop.RedAtlas = Atlas("RedAtlas");
			shop.blueAtlas = blueAtlas;
			var generalAtlas = Atlas("GeneralAtlas");
			// The four category names, and the legend notice below, are literal display strings.
			shop.shopLabel = "ارتقاي توپ";
			shop.specialLabel = "ويژه ها";
			shop.consumablesLabel = "وسايل";
			shop.legendsLabel = "اسطوره ها";
			shop.goldLabel = Label("Gold", manager.ShopMenu.transform);
			shop.DimondLabel = Label("Gems", manager.ShopMenu.transform);
			shop.CurrentLvl = Label("Level", manager.ShopMenu.transform);
			shop.categoryLabel = Label("Category", shopPanel);
			shop.gemButton = Widget<UISlicedSprite>("GemButton", manager.ShopMenu.transform);
			shop.shopButton = Widget<UISprite>("ShopButton", manager.ShopMenu.transform);
			shop.topBack = Widget<UISprite>("TopBack", manager.ShopMenu.transform);
			shop.shopBack = Widget<UITexture>("Back", shopPanel);
			var play = Button("PlayButton", manager.ShopMenu.transform);
			// The play button's UISprite goes to the shop, and its BoxCollider joins
			// shop.colliders at the end of Build.
			shop.playButton = play.GetComponent<UISprite>();
			play.AddComponent<PlayButtonHandler>();
			shop.legendNotice = Label("LegendNotice", shopPanel, "اسطوره ها در بازي ظاهر مي شوند").gameObject;
			shop.categoryGrid = Make("Categories", shopPanel);
			// Category cells are 100 wide and item cells 120 wide; the items grid sits inside a
			// draggable panel.
			shop.categoryGrid.AddComponent<UIGrid>().cellWidth = 100;
			var itemsPanel = Make("ItemsPanel", shopPanel);
			shop.itemsPanel = itemsPanel.AddComponent<UIDraggablePanel>();
			shop.itemsGrid = Make("Items", itemsPanel.transform);
			shop.itemsGrid.AddComponent<UIGrid>().cellWidth = 120;

			// Templates for the shop's category and item tiles. Each item tile carries New and
			// Lock marks as child sprites, plus all three atlases.
			shop.categoryObject = Runtime.MakePrefab(new GameObject("Category"));
			shop.categoryObject.AddComponent<BoxCollider>();
			shop.categoryObject.AddComponent<UISprite>();
			shop.categoryObject.AddComponent<CategoryItem>().upgradeIndicator = Make("Indicator", shop.categoryObject.transform);

			shop.itemObject = Runtime.MakePrefab(new GameObject("Item"));
			shop.itemObject.AddComponent<BoxCollider>();
			Widget<UISlicedSprite>("Image", shop.itemObject.transform);
			var tile = shop.itemObject.AddComponent<ShopItemUI>();
			tile.upgradeUnlockIndicator = Widget<UISprite>("New", shop.itemObject.transform).gameObject;
			tile.upgradeUnlockIndicator.GetComponent<UISprite>().spriteName = "new";
			tile.upgradeLock = Widget<UISprite>("Lock", shop.itemObject.transform).gameObject;
			tile.upgradeLock.GetComponent<UISprite>().spriteName = "lock";
			tile.blueAtlas = blueAtlas;
			tile.redAtlas = shop.RedAtlas;
			tile.generalAtlas = generalAtlas;

			// Nine ball upgrades. Most have 11 levels; Gold has 2. Costs(11, 150, 3, 2, 1), used
			// by the GoalKeeper and XP entries, starts at 150 gold, 3 gems and level 2 and ends at
			// 1650 gold, 33 gems and level 12.
			shop.ballUpgrades = new[]
			{
				new BallUpgrade { ItemName = "MaxSpeed", upgradeName = "سرعت", description = "سرعت بيشتر توپ", itemImageName = "maxspeed", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.maxSpeedLvl, upgradeCosts = Costs(11, 100, 2, 1, 1) },
				new BallUpgrade { ItemName = "Slam", upgradeName = "ضربه چكشي", description = "ضربه هاي چكشي بيشتر", itemImageName = "slam", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.slamLvl, upgradeCosts = Costs(11, 150, 3, 1, 2) },
				new BallUpgrade { ItemName = "Gold", upgradeName = "طلا", description = "طلاي بيشتر", itemImageName = "gold", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.gold, upgradeCosts = Costs(2, 200, 4, 3, 3) },
				new BallUpgrade { ItemName = "SpeedPenalty", upgradeName = "مقاومت", description = "سرعت كمتري در برخورد از دست مي دهي", itemImageName = "speedpenalty", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.speedPenaltyLvl, upgradeCosts = Costs(11, 100, 2, 1, 1) },
				new BallUpgrade { ItemName = "Bounce", upgradeName = "پرش", description = "پرش بلندتر از زمين", itemImageName = "bounce", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.bounceLvl, upgradeCosts = Costs(11, 100, 2, 1, 1) },
				new BallUpgrade { ItemName = "LaunchSpeed", upgradeName = "شوت", description = "شوت اول قوي تر", itemImageName = "launchspeed", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.launchSpeed, upgradeCosts = Costs(11, 120, 2, 1, 1) },
				new BallUpgrade { ItemName = "GoalKeeper", upgradeName = "دروازه بان", description = "گذشتن آسان تر از دروازه بان", itemImageName = "goalkeeper", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.goalKeeper, upgradeCosts = Costs(11, 150, 3, 2, 1) },
				new BallUpgrade { ItemName = "XP", upgradeName = "تجربه", description = "تجربه بيشتر", itemImageName = "xp", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.xp, upgradeCosts = Costs(11, 150, 3, 2, 1) },
				new BallUpgrade { ItemName = "SpawnChance", upgradeName = "شانس", description = "مدافع هاي بيشتر در راه", itemImageName = "spawnchance", ItemType = HelperClasses.ItemTypes.BallUpgrades, ballUpgradeItem = HelperClasses.BallUpgradeItems.spawnChance, upgradeCosts = Costs(11, 120, 2, 2, 1) },
			};
			// Five specials share one price table: Costs(6, 120, 3, 1, 2) gives 120 to 720 gold
			// and 3 to 18 gems, at levels 1, 3, 5, 7, 9 and 11.
			shop.specialUpgrades = new[]
			{
				new SpecialUpgrade { ItemName = "Kite", upgradeName = "بادبادك", description = "بادبادك قوي تر", itemImageName = "kite", ItemType = HelperClasses.ItemTypes.SpecialUpgrades, specialType = HelperClasses.SpecialTypes.Kite, specialUpgradeItem = HelperClasses.SpecialUpgradeItems.kite, upgradeCosts = Costs(6, 120, 3, 1, 2) },
				new SpecialUpgrade { ItemName = "KakeroYuga", upgradeName = "كاكرو", description = "كاكرو و كلوزه قوي تر", itemImageName = "kakeroyuga", ItemType = HelperClasses.ItemTypes.SpecialUpgrades, specialType = HelperClasses.SpecialTypes.KakeroYuga, specialUpgradeItem = HelperClasses.SpecialUpgradeItems.kageroYougaLvl, upgradeCosts = Costs(6, 120, 3, 1, 2) },
				new SpecialUpgrade { ItemName = "Lampard", upgradeName = "لمپارد", description = "لمپارد قوي تر", itemImageName = "lampard", ItemType = HelperClasses.ItemTypes.SpecialUpgrades, specialType = HelperClasses.SpecialTypes.Lampard, specialUpgradeItem = HelperClasses.SpecialUpgradeItems.LampardLvl, upgradeCosts = Costs(6, 120, 3, 1, 2) },
				new SpecialUpgrade { ItemName = "MotorFan", upgradeName = "موتور فن", description = "موتور فن قوي تر", itemImageName = "motorfan", ItemType = HelperClasses.ItemTypes.SpecialUpgrades, specialType = HelperClasses.SpecialTypes.MotorFan, specialUpgradeItem = HelperClasses.SpecialUpgradeItems.motorFanLvl, upgradeCosts = Costs(6, 120, 3, 1, 2) },
				new SpecialUpgrade { ItemName = "BooghAli", upgradeName = "بوق علي", description = "بوق علي قوي تر", itemImageName = "booghali", ItemType = HelperClasses.ItemTypes.SpecialUpgrades, specialType = HelperClasses.SpecialTypes.BooghAli, specialUpgradeItem = HelperClasses.SpecialUpgradeItems.BooghAliLvl, upgradeCosts = Costs(6, 120, 3, 1, 2) },
			};
			// Two consumables, each capped at 3 held, each with three purchase entries whose level
			// requirement stays 0. The slam potion's gold prices are 50, 100 and 150.
			shop.consumableItems = new[]
			{
				new ConsumableItem { ItemName = "SlamPotion", consumableName = "معجون ضربه چكشي", description = "ضربه هاي چكشي را پر مي كند", itemImageName = "slampotion", ItemType = HelperClasses.ItemTypes.Items, consumableType = HelperClasses.Consumables.slamPotion, consumableLimit = 3, PurchaseCost = Costs(3, 50, 1, 0, 0) },
				new ConsumableItem { ItemName = "Rocket", consumableName = "بمب", description = "توپ را پرتاب مي كند", itemImageName = "rocket", ItemType = HelperClasses.ItemTypes.Items, consumableType = HelperClasses.Consumables.rocket, consumableLimit = 3, PurchaseCost = Costs(3, 80, 2, 0, 0) },
			};
			// One legend whose only cost field set is a level requirement of 2; its gold and gem
			// costs stay at their defaults.
			shop.legends = new[]
			{
				new LegendItem { ItemName = "Midfielder", description = "شروع با ضربه هافبك", itemImageName = "midfielder", ItemType = HelperClasses.ItemTypes.Legends, PurchaseCost = new UpgradeStats { levelRequiredToUpgrade = 2 } },
			};
			// Empty arrays rather than null for the two item kinds with no entries.
			shop.gears = new GearItem[0];
			shop.trainings = new Training[0];

			// The item popup starts inactive under the shop menu. It gets its own references to
			// the atlases and the literal text pieces for locked, completed and capped items.
			var popUp = Make("ItemPopUp", manager.ShopMenu.transform, active: false).AddComponent<ItemPopUp>();
			shop.itemPopUpMenuObject = popUp.gameObject;
			popUp.title = Label("Title", popUp.transform);
			popUp.description = Label("Description", popUp.transform);
			popUp.itemImage = Widget<UISprite>("Image", popUp.transform);
			popUp.back = Widget<UITexture>("Back", popUp.transform);
			popUp.dimond = Widget<UISprite>("Dimond", popUp.transform);
			popUp.blueAtlas = blueAtlas;
			popUp.RedAtlas = shop.RedAtlas;
			popUp.generalAtlas = generalAtlas;
			popUp.lockDescription1 = "براي باز شدن بايد به سطح";
			popUp.lockDescription2 = "برسي";
			popUp.lockDescription3 = "اين ارتقا";
			popUp.lockDescription4 = "كامل شده است";
			popUp.consumableMaxDescription_1 = "بيشتر از اين";
			popUp.consumableMaxDescription_2 = "نمي تواني داشته باشي";
			// Both buy buttons are built the same way and differ only in the script type. Each
			// gets a Price label, the popup and the buy sound.
			foreach (var name in new[] { "ButtonGold", "ButtonDimond" })
			{
				var buy = Button(name, popUp.transform);
				buy.AddComponent<UIButton>();
				Label("Price", buy.transform);
				ItemPopUpButton script = name == "ButtonGold" ? (ItemPopUpButton)buy.AddComponent<ButtonGold>() : buy.AddComponent<ButtonDimond>();
				script.itemPopUp = popUp;
				script.buySound = Clip("buy");
			}
			// Found again by the names used in the loop above, so those names must match.
			popUp.buttonGold = popUp.transform.FindChild("ButtonGold").gameObject;
			popUp.buttonDimond = popUp.transform.FindChild("ButtonDimond").gameObject;
			var closePopUp = Button("Close", popUp.transform);
			popUp.close = closePopUp.AddComponent<UISlicedSprite>();
			popUp.buttonClose = closePopUp.AddComponent<ButtonClose>();
			popUp.consumableUI = Make("ConsumableUI", popUp.transform);
			popUp.consumableUI.AddComponent<ConsumableUI>().amountLabel = Label("Amount", popUp.consumableUI.transform);
			// Upgradable items and special items both use the UpgradableUI component, each with
			// its own Level fill sprite.
			popUp.UpgradableUI = Make("UpgradableUI", popUp.transform);
			popUp.UpgradableUI.AddComponent<UpgradableUI>();
			Widget<UIFilledSprite>("Level", popUp.UpgradableUI.transform).spriteName = "level";
			popUp.SpecialUI = Make("SpecialUI", popUp.transform);
			popUp.SpecialUI.AddComponent<UpgradableUI>();
			Widget<UIFilledSprite>("Level", popUp.SpecialUI.transform).spriteName = "level";

			// The bank starts inactive, with a grid 150 wide per cell. Its one BankItem template
			// offers product id "gems" for 10 gems at the price string "1000".
			var bank = Make("PanelBank", manager.ShopMenu.transform, active: false).AddComponent<BankManager>();
			Make("Grid", bank.transform).AddComponent<UIGrid>().cellWidth = 150;
			bank.bankItem = Runtime.MakePrefab(new GameObject("BankItem"));
			bank.bankItem.AddComponent<BoxCollider>();
			bank.bankItem.AddComponent<UIButton>();
			Widget<UISlicedSprite>("Back", bank.bankItem.transform).spriteName = "bankitem";
			Label("Label", bank.bankItem.transform);
			var bankItem = bank.bankItem.AddComponent<BankItem>();
			bankItem.productID = "gems";
			bankItem.gemAmount = 10;
			bankItem.price = "1000";
			bankItem.blueAtlas = blueAtlas;
			// A root object outside the UI root, with its own tag, carrying the two billing
			// components.
			var bazaar = Make("Bazaar", tag: "BAZAAR_CONTROLLER");
			bazaar.AddComponent<Bazaar_IABAndroidManager>();
			bazaar.AddComponent<Beldatia.Bazaar_IAB>();

			// The objectives panel.
			var objectives = manager.ObjectiveMenu.AddComponent<PanelObjectiveHandler>();
			objectives.shopManager = shop;
			objectives.currentLevel = Label("Level", manager.ObjectiveMenu.transform);
			objectives.xp = Label("XP", manager.ObjectiveMenu.transform);
			objectives.xpBar = Widget<UIFilledSprite>("XPBar", manager.ObjectiveMenu.transform);
			objectives.xpBar.spriteName = "xpbar";
			objectives.objectivePanel = Make("Objectives", manager.ObjectiveMenu.transform);
			PlayScene.Clips(objectives.objectivePanel, ("ObjectivesMenu", 2.2f, null));
			rows = ObjectiveRows(objectives.objectivePanel.transform, skip, null, objectives);
			objectives.objHandler1 = rows[0];
			objectives.objHandler2 = rows[1];
			objectives.objHandler3 = rows[2];
			objectives.packReward = Label("PackReward", objectives.objectivePanel.transform);

			// The leaderboard: RankingView and its wrapper on the panel, the table in its child.
			var ranking = manager.LeaderBoardPanel.AddComponent<RankingView>();
			var wrapper = manager.LeaderBoardPanel.AddComponent<LeaderBoardWrapper>();
			// The wrapper keeps its own ServerURL unless the host was given a leaderboard URL.
			if (leaderboardUrl != null) wrapper.ServerURL = leaderboardUrl;
			// The table is an inactive child holding a panel with a grid of 40-high rows, a share
			// ratio bar with blue and red fills, and a sidebar.
			var board = Make("ParentLeaderBoard", manager.LeaderBoardPanel.transform, active: false);
			Make("Items", Make("ItemsPanel", board.transform).AddComponent<UIPanel>().transform).AddComponent<UIGrid>().cellHeight = 40;
			var ratio = Make("ShareRatioBar", board.transform).AddComponent<ShareRatioBar>();
			Widget<UIFilledSprite>("BlueFill", ratio.transform).spriteName = "blue";
			Widget<UIFilledSprite>("RedFill", ratio.transform).spriteName = "red";
			Make("Bar", ratio.transform);
			Label("LabelTopRed", ratio.transform);
			Label("LabelTopBlue", ratio.transform);
			var sidebar = Make("Sidebar", board.transform).AddComponent<LeaderBoardSidebar>();
			sidebar.Parent = manager.LeaderBoardPanel;
			// Five league buttons ranked 1 to 5, each pointing back at the sidebar object.
			for (int i = 1; i <= 5; i++)
			{
				var league = Button("League" + i, sidebar.transform).AddComponent<LeagueButton>();
				league.Parent = sidebar.gameObject;
				league.Rank = i;
			}
			// Template for one table row: red and blue sprites, plus Score, Rank and Name labels
			// under a Labels child.
			ranking.ItemRenderer = Runtime.MakePrefab(new GameObject("RankItem"));
			ranking.ItemRenderer.AddComponent<RankItemRenderer>();
			Widget<UISprite>("Red", ranking.ItemRenderer.transform).spriteName = "red";
			Widget<UISprite>("Blue", ranking.ItemRenderer.transform).spriteName = "blue";
			var labels = Make("Labels", ranking.ItemRenderer.transform).transform;
			foreach (var name in new[] { "Score", "Rank", "Name" }) Label(name, labels);

			// Four menus, each keyed by the enum value of the button that opens it. The item popup
			// gets the same four panels as a list.
			var menuPanels = new Dictionary<MenuButtonHandler.menuTypes, GameObject>
			{
				{ MenuButtonHandler.menuTypes.shop, manager.ShopPanel },
				{ MenuButtonHandler.menuTypes.bank, bank.gameObject },
				{ MenuButtonHandler.menuTypes.leaderBoard, board },
				{ MenuButtonHandler.menuTypes.objectives, manager.ObjectiveMenu },
			};
			popUp.panels = menuPanels.Values.ToList();
			shop.colliders = new List<BoxCollider>();
			foreach (var pair in menuPanels)
			{
				// Button names come from the enum value, such as "Menushop". Each button is given
				// all four panels, not only its own, and its collider joins shop.colliders.
				var button = Button("Menu" + pair.Key, manager.ShopMenu.transform).AddComponent<MenuButtonHandler>();
				button.relatedMenu = pair.Key;
				button.shopPanel = manager.ShopPanel;
				button.bankPanel = bank.gameObject;
				button.leaderBoardPanel = board;
				button.objectivesPanel = manager.ObjectiveMenu;
				shop.colliders.Add(button.GetComponent<BoxCollider>());
			}
			// The play button's collider brings the list to five. AddRange copies the entries
			// present now into the skip popup's own list, so later additions to either list do not
			// reach the other.
			shop.colliders.Add(play.GetComponent<BoxCollider>());
			skip.colliders.AddRange(shop.colliders);
		}
	}
}
