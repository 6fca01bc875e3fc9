/*
 * Builds each game scene's object tree in code and registers the builders with Runtime.Scenes by
 * build index, so loading a scene number runs its builder. Boot sets the scene numbers 1 to 4 on
 * MainGameController, and these must match the indices Register fills. Every builder uses Make,
 * Button and Widget to create objects, then assigns the created components into each other's
 * inspector fields. Panels that start hidden are deactivated only after all of their references
 * are wired. The play scene reads the host's leaderboard URL each time it is built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Objectives;

namespace Host
{
	/// <summary>
	/// One builder a scene, making just the objects, tags, components and inspector values that the
	/// scripts look up. The art and tuning are not here: plain values stand in for them.
	/// </summary>
	public static class Scenes
	{
		public static void Register(GameHost host)
		{
			// Scenes 2 and 3 share one builder, so the red and blue menus differ only in the data
			// the scripts choose at run time, not in their objects.
			Runtime.Scenes[0] = Boot;
			Runtime.Scenes[1] = SideChoice;
			Runtime.Scenes[2] = MainMenu;
			Runtime.Scenes[3] = MainMenu;
			// The lambda captures the host, so LeaderboardUrl is read when scene 4 is loaded
			// rather than when it is registered.
			Runtime.Scenes[4] = () => PlayScene.Build(host.LeaderboardUrl);
		}

		/// <summary>
		/// With no tag, no parent and active left true, the result is a bare active root object.
		/// </summary>
		public static GameObject Make(string name, Transform parent = null, string tag = null, bool active = true)
		{
			var go = new GameObject(name);
			if (tag != null) go.tag = tag;
			if (parent != null) go.transform.parent = parent;
			// Deactivation comes last so that the tag and parent are already set on the object
			// that gets hidden.
			if (!active) go.SetActive(false);
			return go;
		}

		/// <summary>A placeholder clip: the art is not here.</summary>
		public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

		/// <summary>A tappable widget: a collider for NGUI's tap and a sprite.</summary>
		public static GameObject Button(string name, Transform parent, string sprite = null)
		{
			var go = Make(name, parent);
			go.AddComponent<BoxCollider>();
			// With no sprite given, the sprite name is the lowercased object name: "Red" gives
			// "red", "OK" gives "ok".
			go.AddComponent<UISprite>().spriteName = sprite ?? name.ToLowerInvariant();
			return go;
		}

		public static T Widget<T>(string name, Transform parent) where T : UIWidget
		{
			// The component goes on a fresh child of parent, so each widget has its own
			// GameObject.
			return Make(name, parent).AddComponent<T>();
		}

		/// <summary>An atlas is art kept outside the scene, as a prefab.</summary>
		public static UIAtlas Atlas(string name) { return Runtime.MakePrefab(new GameObject(name)).AddComponent<UIAtlas>(); }

		/// <summary>The camera whose AudioSource plays the music.</summary>
		static void Camera()
		{
			// The "MainCamera" tag is what lets scripts find this camera, and so its AudioSource,
			// through the tag.
			var camera = Make("Main Camera", tag: "MainCamera");
			camera.AddComponent<UnityEngine.Camera>();
			camera.AddComponent<AudioSource>();
		}

		/// <summary>Scene 0: the kept MainGameController with the components it looks up on itself.</summary>
		static void Boot()
		{
			// The camera is built first in every scene, so the music source exists before any
			// controller is added.
			Camera();
			var root = Make("MainGameController");
			var mgc = root.AddComponent<MainGameController>();
			// These numbers are indices into Runtime.Scenes and must agree with Register: 1 side
			// choice, 2 and 3 the two menus, 4 play.
			mgc.SideChooseSceneNo = 1;
			mgc.MainMenuSceneNoPerspolis = 2;
			mgc.MainMenuSceneNoEsteghlal = 3;
			mgc.PlaySceneNo = 4;
			// Twelve entries running 1.0, 1.1 up to 2.1; the gold table below is identical.
			mgc.xpMultiplier = Enumerable.Range(0, 12).Select(i => 1f + 0.1f * i).ToArray();
			mgc.goldMultiplier = Enumerable.Range(0, 12).Select(i => 1f + 0.1f * i).ToArray();
			// Triangular totals: entry i is 100·i·(i+1)/2, so 0, 100, 300, 600 and so on up to
			// 46500 at index 30.
			mgc.XPNeedToLevelUp = Enumerable.Range(0, 31).Select(i => 100 * i * (i + 1) / 2).ToArray();
			mgc.ShopMusic = Clip("ShopMusic");
			// Both objList and ObjectiveManager sit on the same object as MainGameController, so
			// lookups on that object find all three.
			root.AddComponent<objList>().objectives = ObjectiveList();
			var manager = root.AddComponent<ObjectiveManager>();
			// Six packs with rewards that grow by index; Gem uses integer division and gives
			// 1,1,2,2,3,3, while Rocket and SlamPotion alternate so each pack carries exactly one
			// of the two.
			manager.objectivesPacks = Enumerable.Range(0, 6).Select(i => new ObjectivePack
				{ Gold = 100 * (i + 1), Xp = 50 * (i + 1), Gem = 1 + i / 2, Rocket = i % 2, SlamPotion = 1 - i % 2 }).ToList();
			manager.recycableStartIndex = 3;
			root.AddComponent<DefenderTextureManager>();
			Tips();
		}

		/// <summary>
		/// The kept tutorial: its panel with image and description, its arrow, a collider so a click
		/// dismisses a tip, and one tip of each kind; the shop's tips first, as they wait their turn.
		/// </summary>
		static void Tips()
		{
			// This is built in Boot next to the kept controller, so it exists before any later
			// scene is loaded.
			var tips = Make("TutorialController");
			// A 1280×720 collider spans the whole screen area, so a click anywhere reaches it.
			tips.AddComponent<BoxCollider>().size = new Vector3(1280, 720, 1);
			var controller = tips.AddComponent<TutorialController>();
			controller.tutorialPanel = Make("Panel", tips.transform);
			controller.tutorialImage = Widget<UISprite>("Image", controller.tutorialPanel.transform);
			controller.tutorialDescription = Widget<UILabel>("Description", controller.tutorialPanel.transform);
			controller.tutorialArrow = Make("Arrow", tips.transform).AddComponent<TutorialArrow>();
			controller.tutorialArrow.gameObject.AddComponent<UISprite>().spriteName = "arrow";
			controller.tutorialArrow.xOffset = controller.tutorialArrow.yOffset = 60;
			controller.tutorialArrow.horizontalOffset = controller.tutorialArrow.verticalOffset = 80;
			Tutorial Tip(TutorialType type, string description, TutorialArrowPosition arrow = TutorialArrowPosition.Bottom)
			{
				// The image name is the enum name lowercased, so ShopIntro looks up "shopintro";
				// both MenuButton tips therefore share one image.
				return new Tutorial { tutorialType = type, tutorialImageName = type.ToString().ToLowerInvariant(), tutorialDescription = description, arrowPosition = arrow };
			}
			// Tips of the same type are told apart only by the field set through With, such as
			// menuType on the two MenuButton tips.
			controller.tutorials = new List<Tutorial>
			{
				Tip(TutorialType.ShopIntro, "اينجا فروشگاه است"),
				Tip(TutorialType.MenuButton, "هدف ها را اينجا ببين", TutorialArrowPosition.Left).With(t => t.menuType = MenuButtonHandler.menuTypes.objectives),
				Tip(TutorialType.MenuButton, "جدول امتيازها را اينجا ببين", TutorialArrowPosition.Left).With(t => t.menuType = MenuButtonHandler.menuTypes.leaderBoard),
				Tip(TutorialType.ItemCategory, "ويژه ها را اينجا ارتقا بده", TutorialArrowPosition.Top).With(t => t.itemType = HelperClasses.ItemTypes.SpecialUpgrades),
				Tip(TutorialType.Consumable, "بمب را بخر", TutorialArrowPosition.Top).With(t => t.consumableType = HelperClasses.Consumables.rocket),
				Tip(TutorialType.FirstShoot, "وقتي نشانگر در جاي سبز است بزن").With(t => t.handState = HandState.Tap),
				Tip(TutorialType.SlamUse, "براي ضربه چكشي بزن").With(t => t.handState = HandState.Tap),
				Tip(TutorialType.SlamFill, "ضربه چكشي پر شد", TutorialArrowPosition.Right),
				Tip(TutorialType.SlamError, "ضربه چكشي نداري", TutorialArrowPosition.Right),
				Tip(TutorialType.GoalKeerper, "سريع بزن تا از دروازه بان بگذري").With(t => t.handState = HandState.Tap),
				Tip(TutorialType.Legends, "با يك الماس مهاجم بياور", TutorialArrowPosition.Top).With(t => t.legendType = HelperClasses.Legends.Striker),
				Tip(TutorialType.Special, "بزن تا ككرو بدود").With(t => { t.specialType = HelperClasses.SpecialTypes.KakeroYuga; t.handState = HandState.Tap; }),
			};
		}

		/// <summary>
		/// Returns the same instance after running the setter, so type-specific fields can be set
		/// inline inside the collection initializer.
		/// </summary>
		static Tutorial With(this Tutorial tip, System.Action<Tutorial> set) { set(tip); return tip; }

		/// <summary>Scene 1: the red and blue buttons, the confirmation and the name entry.</summary>
		static void SideChoice()
		{
			Camera();
			var ui = Make("UI Root");
			ui.AddComponent<UIRoot>();
			// Both side buttons are created before the confirmation panel because the panel needs
			// their colliders.
			var red = Button("Red", ui.transform);
			var blue = Button("Blue", ui.transform);

			var confirm = Make("ConfirmationPanel", ui.transform).AddComponent<ConfirmationPanel>();
			// The panel holds the colliders of the two side buttons, which must be exactly the
			// BoxColliders that Button added.
			confirm.colliders = new List<BoxCollider> { red.GetComponent<BoxCollider>(), blue.GetComponent<BoxCollider>() };
			confirm.texture = Widget<UITexture>("Back", confirm.transform);

			var names = Make("NameInputPanel", ui.transform).AddComponent<NameInputPanel>();
			names.texture = Widget<UITexture>("Back", names.transform);
			names.label = Widget<UILabel>("Label", names.transform);
			names.labelDesc = new[] { "نام خود را وارد کنید", "این نام در جدول امتیازها دیده می شود" };
			var input = Make("Input", names.transform).AddComponent<UIInput>();
			// The OK button gets the input field by reference; it is not looked up by name.
			Button("OK", names.transform).AddComponent<NameInputButton>().input = input;

			foreach (var side in new[] { red, blue })
			{
				var script = side.AddComponent<GameVersionButtonScript>();
				// Red maps to Perspolis and blue to Esteghlal, matching the menu scene numbers 2
				// and 3 that Boot sets.
				script.relatedGameVersion = side == red ? HelperClasses.GameVersions.Perspolis : HelperClasses.GameVersions.Esteghlal;
				script.confirmPanel = confirm;
			}
			foreach (var answer in new[] { PopUpButtonScript.YesNoButton.Yes, PopUpButtonScript.YesNoButton.No })
			{
				// The Yes and No buttons take their names, and so their sprite names "yes" and
				// "no", from the enum values.
				var popUp = Button(answer.ToString(), confirm.transform).AddComponent<PopUpButtonScript>();
				popUp.yesNoButton = answer;
				popUp.confirmationPanel = confirm;
				popUp.nameInputPanel = names;
			}
			// Both panels are hidden only after every script holds its reference, since the
			// references are assigned directly rather than found later.
			confirm.gameObject.SetActive(false);
			names.gameObject.SetActive(false);
		}

		/// <summary>Scenes 2 and 3: the red and the blue main menu, with settings and language.</summary>
		static void MainMenu()
		{
			Camera();
			var blueAtlas = Atlas("BlueAtlas");
			var localization = Make("Localization").AddComponent<Localization>();
			// These TextAssets carry only names, and startingLanguage must equal one of those
			// names.
			localization.languages = new[] { new TextAsset { name = "Persian" }, new TextAsset { name = "English" } };
			localization.startingLanguage = "Persian";

			var menu = Make("Menu");
			menu.AddComponent<UIRoot>();
			var loading = Widget<UISprite>("Loading", menu.transform);
			loading.spriteName = "loading";
			// Exit and Play share the single loading sprite, which starts hidden further down.
			Make("Exit", menu.transform).AddComponent<ApplicationExit>().loading = loading;
			Button("Play", menu.transform).AddComponent<PlayButton>().loading = loading;
			Button("PlayGame", menu.transform).AddComponent<MenuButton>().Command = MenuButton.MenuButtonCommands.PlayGame;
			Button("GoToMainMenu", menu.transform).AddComponent<MenuButton>().Command = MenuButton.MenuButtonCommands.GoToMainMenu;
			Button("ButtonReset", menu.transform).AddComponent<ButtonReset>();
			var title = Widget<UILabel>("Title", menu.transform).gameObject.AddComponent<FarsiTextAssigner>();
			title._text = "شوت";

			var language = Make("Language", menu.transform);
			language.AddComponent<UIPopupList>();
			language.AddComponent<LanguageSelection>();

			var help = Make("HelpPanel", menu.transform);
			Widget<UILabel>("Text", help.transform).gameObject.AddComponent<FarsiTextAssigner>()._text = "برای شوت بزنید";
			// One UIButtonActivate opens the help panel with its default state, and the Close
			// button inside the panel sets state false to hide it.
			var openHelp = Button("Help", menu.transform).AddComponent<UIButtonActivate>();
			openHelp.target = help;
			var closeHelp = Button("Close", help.transform).AddComponent<UIButtonActivate>();
			closeHelp.target = help;
			closeHelp.state = false;

			var logo = Make("Logo", menu.transform);
			logo.AddComponent<tk2dSprite>().SetSprite("logo");
			logo.AddComponent<tk2dDemoButtonController>();
			logo.AddComponent<tk2dDemoReloadController>();

			var credits = Make("CreditsPanel", menu.transform);
			credits.AddComponent<UIPanel>();
			credits.AddComponent<BoxCollider>();
			credits.AddComponent<CreditsPanel>();
			Widget<UILabel>("Names", credits.transform).text = "Credits";

			var reset = Make("ResetPopUpPanel", menu.transform);
			reset.AddComponent<UIPanel>();
			reset.AddComponent<ResetPopUpPanel>().texture = Widget<UITexture>("Back", reset.transform);
			foreach (var answer in new[] { ResetPopUpButton.YesNoButton.Yes, ResetPopUpButton.YesNoButton.No })
			{
				var button = Button(answer.ToString(), reset.transform).AddComponent<ResetPopUpButton>();
				button.yesNoButton = answer;
				button.resetPopUpPanel = reset;
			}

			var settings = Make("SettingsPanel", menu.transform);
			var panel = settings.AddComponent<SettingsPanel>();
			panel.back = Widget<UITexture>("Back", settings.transform);
			panel.blueAtlas = blueAtlas;
			// The settings panel takes the UIPanel components, not the GameObjects, of the credits
			// and reset panels.
			panel.creditsPanel = credits.GetComponent<UIPanel>();
			panel.popUpPanel = reset.GetComponent<UIPanel>();
			foreach (var name in new[] { "Close", "Credits", "Mute", "Reset" })
			{
				var sub = Make(name, settings.transform);
				sub.AddComponent<BoxCollider>();
				// The mute icon reflects whether the "mute" key exists in PlayerPrefs when the
				// scene is built; the other sprites are the lowercased names.
				sub.AddComponent<UISlicedSprite>().spriteName = name == "Mute" ? (PlayerPrefs.HasKey("mute") ? "sound_off" : "sound_on") : name.ToLowerInvariant();
				sub.AddComponent<SubSettingButton>().Panel = settings;
			}
			// FindChild matches the names created in the loop above, so renaming "Mute" or "Close"
			// there breaks these lookups.
			panel.mute = settings.transform.FindChild("Mute").GetComponent<UISlicedSprite>();
			panel.close = settings.transform.FindChild("Close").GetComponent<UISlicedSprite>();

			var settingsButton = Make("Settings", menu.transform);
			settingsButton.AddComponent<BoxCollider>();
			Widget<UISlicedSprite>("Sprite", settingsButton.transform).spriteName = "settings";
			var sb = settingsButton.AddComponent<SettingsButton>();
			sb.SettingsPanel = settings;
			sb.blueAtlas = blueAtlas;

			// Every panel is built active and hidden together here, after all of the wiring.
			loading.gameObject.SetActive(false);
			help.SetActive(false);
			credits.SetActive(false);
			reset.SetActive(false);
			settings.SetActive(false);
		}

		/// <summary>
		/// Sets the fields shared by every objective and returns the same typed object, so it can
		/// go straight into the matching typed field; the defaults are 20 XP and 2 gems to skip.
		/// </summary>
		static T Obj<T>(T o, int id, string description, int xp = 20, int gemToSkip = 2) where T : Objective
		{
			o.id = id;
			o.description = description;
			o.XP = xp;
			o.gemToSkip = gemToSkip;
			return o;
		}

		/// <summary>One objective of each type, in packs of three.</summary>
		public static List<objectiveTest> ObjectiveList()
		{
			// Each entry sets its type together with only the field for that type, and ids run 0
			// to 17 in list order; collectable and distance appear twice with different settings.
			return new List<objectiveTest>
			{
				new objectiveTest { type = objectiveTest.objType.colllectable, collectableObj = Obj(new CollectItems { AmountToCollect = 50, itemTypeToCollect = HelperClasses.MoneyTypes.Money }, 0, "سکه جمع کن ") },
				new objectiveTest { type = objectiveTest.objType.distance, distanceObj = Obj(new DistanceTravelled { Distance = 3000 }, 1, "مسافت طی کن ") },
				new objectiveTest { type = objectiveTest.objType.perfectLaunch, perfectLaunchObj = Obj(new PerfectLaunch { AmountToDo = 1 }, 2, "شوت کامل بزن ") },
				new objectiveTest { type = objectiveTest.objType.useSlam, useSlamObj = Obj(new UseSlam { AmountToDo = 3 }, 3, "اسلم بزن ") },
				new objectiveTest { type = objectiveTest.objType.hitDefender, hitDefObj = Obj(new HitDefender { AmountToHit = 50, MustBeConsecutive = true, defenderToHit = HelperClasses.DefenderTypes.Normal }, 4, "به مدافع بزن ") },
				new objectiveTest { type = objectiveTest.objType.reachLvl, reachLvlObj = Obj(new ReachLevel { lvlToReach = 2 }, 5, "به سطح برس ") },
				new objectiveTest { type = objectiveTest.objType.hitSpecial, hitSpecObj = Obj(new HitSpecial { AmountToHit = 1, specialToHit = HelperClasses.SpecialTypes.Kite }, 6, "به بادبادک بزن ") },
				new objectiveTest { type = objectiveTest.objType.upgradeBall, upgradeBallObj = Obj(new UpgradeBall { AmountToUpgrade = 1, upgradeType = HelperClasses.BallUpgradeItems.bounceLvl }, 7, "توپ را ارتقا بده ") },
				new objectiveTest { type = objectiveTest.objType.stayInAir, stayInAirObj = Obj(new StayInAir { TimeToStay = 5, isTimeBased = true }, 8, "در هوا بمان ") },
				new objectiveTest { type = objectiveTest.objType.upgradeSpecial, upgradeSpecialObj = Obj(new UpgradeSpecial { AmountToUpgrade = 1, upgradeType = HelperClasses.SpecialUpgradeItems.kite }, 9, "ویژه را ارتقا بده ") },
				new objectiveTest { type = objectiveTest.objType.beatGK, beatGKObj = Obj(new BeatKeeper { AmountToBeat = 1 }, 10, "از دروازه بان بگذر ") },
				new objectiveTest { type = objectiveTest.objType.useLegend, useLegendObj = Obj(new UseLegend { AmountToUse = 1, legendToUse = HelperClasses.Legends.Midfielder }, 11, "از اسطوره کمک بگیر ") },
				new objectiveTest { type = objectiveTest.objType.useItem, useItemObj = Obj(new UseConsumable { AmountToUse = 1, ConsumablesToUse = HelperClasses.Consumables.rocket }, 12, "موشک بزن ") },
				new objectiveTest { type = objectiveTest.objType.hitObjectWithSpecial, hitObjectWithSpecialObj = Obj(new HitOjectWithSpecial { AmountToDo = 1, specialType = HelperClasses.SpecialTypes.MotorFan }, 13, "با پنکه بزن ") },
				new objectiveTest { type = objectiveTest.objType.hitAnySpecials, hitSpecOfAllObj = Obj(new HitSpecialOfAnyType { AmountToHit = 2 }, 14, "به ویژه ها بزن ") },
				new objectiveTest { type = objectiveTest.objType.getHighUp, getHighObj = Obj(new GetHighUp { AmountToDo = 1 }, 15, "بالا برو ") },
				new objectiveTest { type = objectiveTest.objType.colllectable, collectableObj = Obj(new CollectItems { AmountToCollect = 3, itemTypeToCollect = HelperClasses.MoneyTypes.HardMoney }, 16, "الماس جمع کن ") },
				new objectiveTest { type = objectiveTest.objType.distance, distanceObj = Obj(new DistanceTravelled { Distance = 5000, isTimeBased = true, time = 5 }, 17, "مسافت طی کن ") },
			};
		}
	}
}
