/*
 * Builds the play scene in code: cameras, the ball and its helpers, the player avatar, the NGUI
 * root with the panels UIManager toggles, backgrounds, the spawner with its goalkeeper manager,
 * and the object pools. It then hands the UI manager to PlayMenus.Build for the menus. Pooled
 * enemies, pooled specials and legends come from small factories that follow one pattern:
 * collider, audio, body and blank animation clips. Clips turns an event string into
 * AnimationEvents aimed at PushEvent, which KeeperAnimationEvents forwards to the goalkeeper
 * manager. Most tuning tables hold 12 per-level values built from a first value and a step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// Where the keeper's art and the face-off screen had their animation events go: to the keeper
	/// manager's PushEvent.
	/// </summary>
	public class KeeperAnimationEvents : MonoBehaviour
	{
		/// <summary>
		/// Set in Build to the spawner's GoalKeeperManager. The keeper object and the face-off
		/// screen each carry one of these.
		/// </summary>
		public GoalKeeperManager manager;
		/// <summary>
		/// Unity calls animation-event functions by name, private ones included, so the PushEvent
		/// events added by Clips reach this method, which passes their string straight on.
		/// </summary>
		void PushEvent(string evt) { manager.PushEvent(evt); }
	}

	/// <summary>
	/// Scene 4, the play scene: the ball, the avatar, the UI that UIManager switches, the
	/// backgrounds, the spawner with the goalkeeper manager, and the pools. Tuning values are plain
	/// where the real ones are unknown.
	/// </summary>
	public static class PlayScene
	{
		/// <summary>
		/// Shorthand for a panel that starts active.
		/// </summary>
		static GameObject Panel(string name, Transform parent, params string[] children) { return Panel(name, parent, true, children); }

		/// <summary>
		/// Each child name becomes a UISprite whose sprite name is that same text, so
		/// Panel("MotorBar", root, "Value", "Indicator") makes sprites named Value and Indicator.
		/// </summary>
		static GameObject Panel(string name, Transform parent, bool active, params string[] children)
		{
			var go = Make(name, parent, active: active);
			foreach (var child in children) Widget<UISprite>(child, go.transform).spriteName = child;
			return go;
		}

		/// <summary>The "not enough gems" label that fades by itself.</summary>
		internal static GameObject NotEnough(Transform parent)
		{
			// Starts inactive, and the caller keeps the returned object.
			var label = Widget<UILabel>("NotEnough", parent);
			label.text = "الماس كافي نيست";
			label.gameObject.AddComponent<NotEnoughLabelFade>();
			label.gameObject.SetActive(false);
			return label.gameObject;
		}

		/// <summary>
		/// Sounds("boogh1_", 3) loads boogh1_1, boogh1_2 and boogh1_3.
		/// </summary>
		static AudioClip[] Sounds(string name, int count) { return Enumerable.Range(1, count).Select(i => Clip(name + i)).ToArray(); }

		/// <summary>
		/// Twelve per-level values, first + step*i: Levels(60, -5) runs 60, 55, ... 5, and
		/// Levels(15, 1) runs 15 to 26.
		/// </summary>
		static List<float> Levels(float first, float step) { return Enumerable.Range(0, 12).Select(i => first + step * i).ToList(); }

		/// <summary>
		/// The art's legacy clips: blank, of a plain length, with their animation events ("NAME" at
		/// the clip's end, "NAME@T" at T seconds) sent to PushEvent as Unity sends animation events.
		/// </summary>
		public static Animation Clips(GameObject go, params (string name, float length, string events)[] clips)
		{
			var animation = go.AddComponent<Animation>();
			foreach (var (name, length, events) in clips)
			{
				var clip = new AnimationClip { length = length };
				// Events are separated by spaces; a null string adds none.
				foreach (var evt in (events ?? "").Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
				{
					var at = evt.Split('@');
					clip.AddEvent(new AnimationEvent { time = at.Length > 1 ? float.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture) : length, functionName = "PushEvent", stringParameter = at[0] });
				}
				animation.AddClip(clip, name);
			}
			return animation;
		}

		/// <summary>A legend who comes on to shoot: its brain, its clip and the sprite that holds the ball.</summary>
		static T Legend<T>(string name, string clip, float length, string events) where T : BaseBrain
		{
			// The ball sprite sits at (40, 10) under a Sprite child. The brain component is added
			// after the body and the clip.
			var go = Runtime.MakePrefab(new GameObject(name));
			Make("BallSprite", Make("Sprite", go.transform).transform).transform.localPosition = new Vector3(40, 10, 0);
			Make("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
			Clips(go, (clip, length, events));
			return go.AddComponent<T>();
		}

		/// <summary>A pooled enemy: a trigger box, two audio sources, a body and its clips.</summary>
		static T Enemy<T>(string name, HelperClasses.DefenderTypes type) where T : Defender
		{
			var go = Runtime.MakePrefab(new GameObject(name));
			// A 40 by 90 by 40 box and two audio sources. Both hit clips send ANIM_END at 0.5
			// seconds, which is their end.
			go.AddComponent<BoxCollider>().size = new Vector3(40, 90, 40);
			go.AddComponent<AudioSource>();
			go.AddComponent<AudioSource>();
			Make("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
			Clips(go, ("run_copy", 1, null), ("hit_copy", 0.5f, "ANIM_END"), ("hit2_copy", 0.5f, "ANIM_END"));
			var enemy = go.AddComponent<T>();
			enemy.defenderType = type;
			// The pool name is the prefab name, and Build later uses it as the pool's key.
			enemy.poolName = name;
			// Per level, the hit slowdown falls from 60 to 5 and the vertical bonus rises from 40
			// to 95.
			enemy.speedReductionOnHit = Levels(60, -5);
			enemy.yOnlySpeedBonus = Levels(40, 5);
			enemy.goldToDrop = 5;
			enemy.SlamFillAmount = 0.25f;
			enemy.hitSFXs = new List<AudioClip> { Clip("hit") };
			return enemy;
		}

		/// <summary>
		/// A pooled special: a trigger box, an audio source, its sprite animator, bodies (MotorFan
		/// textures the first and the eighth; MiroslavKlose flips the first two) and its clips.
		/// </summary>
		static T Pickup<T>(string name, HelperClasses.SpecialTypes type, params (string name, float length, string events)[] clips) where T : Special
		{
			var go = Runtime.MakePrefab(new GameObject(name));
			go.AddComponent<BoxCollider>().size = new Vector3(50, 90, 40);
			go.AddComponent<AudioSource>();
			go.AddComponent<tk2dSpriteAnimator>();
			// Nine bodies named Body0 to Body8; only Body1 starts inactive.
			for (int i = 0; i < 9; i++) Make("Body" + i, go.transform, active: i != 1).AddComponent<SkinnedMeshRenderer>();
			Clips(go, clips);
			var special = go.AddComponent<T>();
			special.specialType = type;
			special.poolName = name;
			special.duration = 3;
			special.minSpeed = 600;
			special.minSpeedBonus = 100;
			special.maxSpeedBonus = 300;
			special.perfectExtraBonus = 150;
			special.perfectOffset = 0.1f;
			special.yOnlySpeedBonus = 100;
			// Seven levels, 0 to 120 in steps of 20; one pickup below replaces this list with its
			// own.
			special.specialLevelSpeedBoost = Enumerable.Range(0, 7).Select(i => 20f * i).ToList();
			special.goldToDrop = 10;
			special.SlamFillAmount = 0.5f;
			return special;
		}

		public static BallParams BallTuning()
		{
			// The per-level lists have 12 entries: MaxSpeed runs from 1200 to 2300, ground-hit
			// slowdown from 80 down to 36, ground-hit vertical boost from 0 to 110, and launch
			// boost from 1.0 to 1.55. slamAmount uses integer division, so levels 0-2 give 1 slam,
			// 3-5 give 2, 6-8 give 3 and 9-11 give 4.
			return new BallParams
			{
				MaxSpeed = Enumerable.Range(0, 12).Select(i => 1200 + 100 * i).ToList(),
				RiseAngle = 45,
				Gravity = 600,
				SlamSpeed = 900,
				SlamYOnlySpeedBoost = 50,
				SlamHorizontalSpeedBoost = 50,
				YAmountToStopRising = 1200,
				GroundYPosition = 0,
				MaxBallHeight = 1500,
				SpeedReductionOnHitGround = Enumerable.Range(0, 12).Select(i => 80f - 4 * i).ToList(),
				YOnlySpeedBoostOnHitGround = Enumerable.Range(0, 12).Select(i => 10f * i).ToList(),
				launchSpeedBoost = Enumerable.Range(0, 12).Select(i => 1f + 0.05f * i).ToList(),
				StopBallSpeed = 60,
				slamUpgrades = Enumerable.Range(0, 12).Select(i => new slamUpgrade { slamAmount = 1 + i / 3, slamRange = 100 }).ToList(),
				slamRegenerationMaxTime = 5,
			};
		}

		public static void Build(string leaderboardUrl)
		{
			var blueAtlas = Atlas("BlueAtlas");

			// Tagged MainCamera and given the first theme's music clip. BackCamera is a separate
			// root object.
			var cameraObject = Make("Main Camera", tag: "MainCamera");
			cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<AudioSource>().clip = Clip("Theme0Music");
			var cameraMovement = cameraObject.AddComponent<CameraMovement>();
			cameraMovement.backCamera = Make("BackCamera").transform;
			cameraMovement.shakeDuration = 0.5f;
			cameraMovement.shakeMagnitude = 10;

			var uiCamera = Make("UICamera").AddComponent<Camera>();
			uiCamera.orthographicSize = 360;

			// The ball: its sprite animator, three audio sources, and the parts it shows and hides.
			var ballObject = Make("Ball", tag: "Player");
			ballObject.AddComponent<BoxCollider>().size = new Vector3(30, 30, 30);
			ballObject.AddComponent<Rigidbody>();
			ballObject.AddComponent<MeshRenderer>();
			ballObject.AddComponent<tk2dSprite>().SetSprite("ball");
			for (int i = 0; i < 3; i++) ballObject.AddComponent<AudioSource>();
			var ballShadow = Make("Shadow", ballObject.transform);
			ballShadow.AddComponent<MeshRenderer>();
			// Shoot and Slam play 6 frames at 12 fps, half a second each. SpinVert and SlamLoop
			// loop 8 frames at 20 fps, 0.4 seconds per pass.
			ballObject.AddComponent<tk2dSpriteAnimator>().library = new List<tk2dSpriteAnimationClip>
			{
				new tk2dSpriteAnimationClip { name = "Shoot", frames = 6, fps = 12 },
				new tk2dSpriteAnimationClip { name = "SpinVert", frames = 8, fps = 20, wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop },
				new tk2dSpriteAnimationClip { name = "SlamLoop", frames = 8, fps = 20, wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop },
				new tk2dSpriteAnimationClip { name = "Slam", frames = 6, fps = 12 },
			};
			Clips(ballShadow, ("BlackBall", 1.5f, null));
			var ball = ballObject.AddComponent<BallMovement>();
			// Two revivers share one brain type and one 2 second clip whose events fire at 0.8, 1
			// and 2 seconds; the loop gives both the same launch values.
			var revivers = new[] { Legend<Abedzadeh>("Abedzadeh", "pick_partab_copy", 2, "ANIMATION_SYNC_END@0.8 SHOOT_BALL_ANIM@1 REVIVE_ANIM_END"), Legend<Abedzadeh>("Hejazi", "pick_partab_copy", 2, "ANIMATION_SYNC_END@0.8 SHOOT_BALL_ANIM@1 REVIVE_ANIM_END") };
			foreach (var reviver in revivers)
			{
				reviver.maxLaunchSpeed = 1400;
				reviver.PerfectLaunchBonus = 100;
				reviver.AbedzadehLaunchBonusMultiplier = 1;
			}
			ball.Abedzadeh = revivers[0].gameObject;
			ball.Hejazi = revivers[1].gameObject;
			// Two shooters share one brain type and a 1 second clip, with SHOOT_ANIM_END at 0.6
			// seconds and ANIM_END at 1.
			var shooters = new[] { Legend<Mahdavikia>("Mahdavikia", "shoot_copy", 1, "SHOOT_ANIM_END@0.6 ANIM_END"), Legend<Mahdavikia>("Mansuriyan", "shoot_copy", 1, "SHOOT_ANIM_END@0.6 ANIM_END") };
			foreach (var shooter in shooters)
			{
				shooter.maxLaunchSpeed = 1500;
				shooter.PerfectLaunchBonus = 200;
				shooter.AbedzadehLaunchBonusMultiplier = 1;
			}
			ball.Mahdavikia = shooters[0].gameObject;
			ball.Mansuriyan = shooters[1].gameObject;
			ball.BallParameters = BallTuning();
			ball.ballAudios = new BallAudioClips { shootSFXs = new List<AudioClip> { Clip("shoot") }, hitGroundSFXs = new List<AudioClip> { Clip("hitGround") }, slamSFX = Clip("slam"), slamHit = Clip("slamHit"), slamError = Clip("slamError") };
			ball.audioPerfectCannon = Clip("perfectCannon");
			// The input component is given the UI camera made above.
			ballObject.AddComponent<InputManager>().NGUI_Camera = uiCamera;

			var flag = Make("BestDistanceFlag");
			flag.AddComponent<MeshRenderer>();
			flag.AddComponent<tk2dSprite>().SetSprite("best-score-flag");
			flag.AddComponent<FlagSelector>();
			ball.highScoreIndicator = flag;

			// Tagged PLAYER_AVATAR and placed at (-90, -6). Its half-second shoot clip sends
			// ANIM_BALL_SHOT at its end. The goalkeeper manager and both spawner sides use its
			// PlayerAvatar.
			var avatar = Make("PlayerAvatar", tag: "PLAYER_AVATAR");
			avatar.transform.position = new Vector3(-90, -6, 0);
			avatar.AddComponent<PlayerAvatar>();
			Make("Body", avatar.transform).AddComponent<SkinnedMeshRenderer>();
			Clips(avatar, ("shoot", 0.5f, "ANIM_BALL_SHOT"));

			// The NGUI layer, with the parts UIManager shows and hides.
			var ui = Make("UI Root", tag: "UIMANAGER");
			ui.AddComponent<UIRoot>();
			var manager = ui.AddComponent<UIManager>();
			manager.blueAtlas = blueAtlas;
			manager.legendStart = Clip("legendStart");
			manager.KageroBar = Panel("KageroBar", ui.transform, "Value");
			manager.BooghBar = Panel("BooghBar", ui.transform, "BooghGlow", "Boogh1", "Boogh2", "Boogh3");
			manager.MotorBar = Panel("MotorBar", ui.transform, "Value", "Indicator");
			manager.LampardUI = Panel("LampardUI", ui.transform);
			manager.lampardUIAnimator = manager.LampardUI.AddComponent<tk2dSpriteAnimator>();
			manager.ColorWipeUI = Panel("ColorWipeUI", ui.transform);
			var splash = manager.ColorWipeUI.AddComponent<ColorBucketUI>();
			splash.splashTexturesCount = 5;
			// Five splash textures, matching splashTexturesCount.
			splash.textures = Enumerable.Range(1, 5).Select(i => Widget<UITexture>("Splash" + i, manager.ColorWipeUI.transform)).ToArray();

			manager.LaunchBar = Panel("LaunchBar", ui.transform);
			var gauge = manager.LaunchBar.AddComponent<LaunchGaugeController>();
			gauge.gauge = Widget<UIFilledSprite>("Gauge", manager.LaunchBar.transform);
			gauge.gauge.spriteName = "gauge";
			// The ball holds the same gauge that sits on the launch bar.
			ball.launchGauge = gauge;

			// Inactive, with the head-start button and its own not-enough label.
			manager.HeadStartMenu = Panel("HeadStartMenu", ui.transform, false);
			var headStart = Button("Midfielder", manager.HeadStartMenu.transform);
			manager.MFButton = headStart.GetComponent<UISprite>();
			headStart.AddComponent<ActivateHeadStart>().labelNotEnough = NotEnough(manager.HeadStartMenu.transform);

			manager.HUD = Panel("HUD", ui.transform);
			var hud = manager.HUD.AddComponent<HUDManager>();
			hud.GoldLabel = Widget<UILabel>("Gold", manager.HUD.transform);
			hud.DistanceLabel = Widget<UILabel>("Distance", manager.HUD.transform);
			hud.BestDistanceLabel = Widget<UILabel>("BestDistance", manager.HUD.transform);
			hud.Speed = Widget<UILabel>("Speed", manager.HUD.transform);
			hud.GKI = Widget<UILabel>("KeeperDistance", manager.HUD.transform);
			hud.GKIND = Widget<UISprite>("KeeperIndicator", manager.HUD.transform);
			hud.GKIND.spriteName = "gk-indicator";
			hud.blueAtlas = blueAtlas;
			hud.pause = Button("Pause", manager.HUD.transform).AddComponent<UISlicedSprite>();
			hud.pause.gameObject.AddComponent<PauseButton>();
			var nuclear = Button("Rocket", manager.HUD.transform);
			hud.nuclear = nuclear.AddComponent<UISlicedSprite>();
			nuclear.AddComponent<UIButton>();
			// The Nuclear component lives on the HUD's Rocket button and the ball holds it. Its
			// values: 400 speed bonus, 800 minimum speed, 2 seconds, 3 second cooldown and range
			// 2000.
			ball.nuclearButton = nuclear.AddComponent<Nuclear>();
			ball.nuclearButton.speedBonus = 400;
			ball.nuclearButton.minSpeed = 800;
			ball.nuclearButton.duration = 2;
			ball.nuclearButton.coolDownDuration = 3;
			ball.nuclearButton.range = 2000;
			ball.nuclearButton.SFXs = new ConsumableAudios { ConsumableUsedSFXs = new List<AudioClip> { Clip("rocket") } };
			var potion = Button("SlamPotion", manager.HUD.transform);
			hud.slamPotion = potion.AddComponent<UISlicedSprite>();
			potion.AddComponent<UIButton>();
			// The potion component also lives on its HUD button, is held by the ball, and has a
			// 100 vertical bonus and a 3 second cooldown.
			ball.slamPotionButton = potion.AddComponent<SlamPotion>();
			ball.slamPotionButton.yOnlySpeedBonus = 100;
			ball.slamPotionButton.coolDownDuration = 3;
			ball.slamPotionButton.SFXs = new ConsumableAudios { ConsumableUsedSFXs = new List<AudioClip> { Clip("slamPotion") } };
			hud.closeOption = Widget<UISlicedSprite>("CloseOption", manager.HUD.transform);

			manager.SlamBar = Panel("SlamBar", ui.transform);
			// Slam icons are laid out 40 apart; each comes from the SlamIcon template with one
			// Fill sprite.
			manager.SlamBar.AddComponent<UIGrid>().cellWidth = 40;
			var slamUI = manager.SlamBar.AddComponent<SlamUIManager>();
			slamUI.blueAtlas = blueAtlas;
			var slamIcon = Runtime.MakePrefab(new GameObject("SlamIcon"));
			slamIcon.AddComponent<SlamIconManager>();
			Widget<UIFilledSprite>("Fill", slamIcon.transform).spriteName = "slam";
			slamUI.slamObject = slamIcon;
			ball.slamManager = slamUI;

			manager.PauseMenu = Panel("PauseMenu", ui.transform, false);
			manager.PauseContinueBtn = Button("Resume", manager.PauseMenu.transform).AddComponent<UISlicedSprite>();
			manager.PauseContinueBtn.gameObject.AddComponent<ResumeButton>();
			manager.PauseMenuBtn = Button("BackToMenu", manager.PauseMenu.transform).AddComponent<UISlicedSprite>();
			manager.PauseMenuBtn.gameObject.AddComponent<BackToMenuButton>();

			// PlayMenus.Build looks up the ButtonUseGem child by name and adds the gem and timer
			// logic to this menu.
			manager.ReviveMenu = Panel("ReviveMenu", ui.transform, false);
			var useGem = Button("ButtonUseGem", manager.ReviveMenu.transform);
			Widget<UILabel>("TextLabel", useGem.transform);
			manager.GKGemBtn = useGem.AddComponent<UISlicedSprite>();
			manager.GKEndBtn = Button("ButtonEnd", manager.ReviveMenu.transform).AddComponent<UISlicedSprite>();

			manager.KeeperFaceOffScreen = Panel("KeeperFaceOff", ui.transform, false);
			manager.GK = Widget<UISprite>("GK", manager.KeeperFaceOffScreen.transform);
			manager.GKLeftBanner = Widget<UISprite>("LeftBanner", manager.KeeperFaceOffScreen.transform);
			manager.GKButton = Widget<UISprite>("GKButton", manager.KeeperFaceOffScreen.transform);
			var striker = Make("STButton", manager.KeeperFaceOffScreen.transform);
			striker.AddComponent<BoxCollider>();
			manager.STButton = striker.AddComponent<UISlicedSprite>();
			// STButton is made with Make and given its own BoxCollider and sliced sprite. Its
			// component also gets a not-enough label.
			striker.AddComponent<ActivateDayi>().labelNotEnough = NotEnough(manager.KeeperFaceOffScreen.transform);
			var faceoff = manager.KeeperFaceOffScreen.AddComponent<FaceoffComponent>();
			faceoff.PlayerHead = Widget<UISprite>("PlayerHead", manager.KeeperFaceOffScreen.transform);
			faceoff.LeftBanner = manager.GKLeftBanner;
			faceoff.RightBanner = Widget<UISprite>("RightBanner", manager.KeeperFaceOffScreen.transform);
			faceoff.GoalKeeperHead = manager.GK;
			var faceoffBack = Make("Back", manager.KeeperFaceOffScreen.transform);
			faceoffBack.AddComponent<MeshRenderer>();
			var backColor = faceoffBack.AddComponent<ChangeGoalkeeperBackColor>();
			backColor.Red = new Material { name = "FaceoffRed" };
			backColor.Blue = new Material { name = "FaceoffBlue" };
			// Each of the three gem-spending screens gets a gem icon and a count label.
			foreach (var menu in new[] { manager.KeeperFaceOffScreen, manager.ReviveMenu, manager.HeadStartMenu })
			{
				var gems = Make("Gems", menu.transform);
				Widget<UISlicedSprite>("Icon", gems.transform).spriteName = "gem";
				Widget<UILabel>("Count", gems.transform);
				gems.AddComponent<DiamondIndicatorScript>().blueAtlas = blueAtlas;
			}
			// A blank 2 second clip that sends FACEOFF_ANIM_END at its end; the
			// KeeperAnimationEvents added to this screen below forwards it to the keeper manager.
			Clips(manager.KeeperFaceOffScreen, ("FaceoffAnimationa", 2, "FACEOFF_ANIM_END"));
			manager.MahdavikiaShowOff = Panel("MahdavikiaShowOff", ui.transform, false);
			// These Animation components get no clips.
			manager.MahdavikiaShowOff.AddComponent<Animation>();
			manager.Midfielder = Widget<UISprite>("Midfielder", manager.MahdavikiaShowOff.transform);
			manager.MFLeftBanner = Widget<UISprite>("LeftBanner", manager.MahdavikiaShowOff.transform);
			manager.AbedzadehShowOff = Panel("AbedzadehShowOff", ui.transform, false);
			manager.AbedzadehShowOff.AddComponent<Animation>();
			Widget<UISprite>("Goalkeeper", manager.AbedzadehShowOff.transform).spriteName = "VSGK";
			manager.FlashObject = Panel("Flash", ui.transform, false, "White");
			// The objective and shop menus start inactive. ShopPanel is active itself but sits
			// under the inactive shop menu.
			manager.ObjectiveMenu = Panel("ObjectiveMenu", ui.transform, false);
			manager.ShopMenu = Panel("ShopMenu", ui.transform, false);
			manager.ShopPanel = Panel("ShopPanel", manager.ShopMenu.transform);
			manager.LeaderBoardPanel = Panel("LeaderBoardPanel", ui.transform);

			var back = Make("UIBackground", tag: "UIBACKGROUND").AddComponent<UIBackManager>();
			// Nine theme objects, Theme0 to Theme8.
			back.themes = Enumerable.Range(0, 9).Select(i => Make("Theme" + i, back.transform)).ToList();
			var environment = Make("Background", tag: "BACKGROUND_ANCHOR").AddComponent<EnvironmentBackgroundManager>();
			environment.themeMusics = new List<AudioClip> { Clip("Theme0Music"), Clip("Theme1Music"), Clip("Theme2Music") };
			// Three music clips and three start distances: 0, 20000 and 40000.
			environment.themeStartDistances = new List<float> { 0, 20000, 40000 };

			// The spawner carries the goalkeeper manager; its sides place defenders ahead of the ball.
			var spawnerObject = Make("Spawner", tag: "SPAWNER");
			var keeperObject = Make("GoalKeeper", spawnerObject.transform);
			keeperObject.AddComponent<AudioSource>();
			Make("Body", keeperObject.transform).AddComponent<SkinnedMeshRenderer>();
			keeperObject.AddComponent<tk2dSpriteAnimator>();
			// Only three keeper clips send events, each at its clip's end:
			// ANIMATION_START_PRESSURE, KEEPER_ANIM_END and ANIMATION_LAND_END.
			Clips(keeperObject, ("jumpIdle_copy", 0.5f, null), ("catchBall_begin_copy", 0.5f, "ANIMATION_START_PRESSURE"), ("catchBall_idle_copy", 0.5f, null),
				("catchBall_fail_copy", 1, "KEEPER_ANIM_END"), ("catchBall_landing_copy", 0.5f, "ANIMATION_LAND_END"), ("catchBall_winnerGesture_copy", 1, null));
			var keepers = spawnerObject.AddComponent<GoalKeeperManager>();
			keepers.Dayi = Legend<Dayi>("Dayi", "shoot_copy", 1, "ANIM_END").gameObject;
			keepers.Majidi = Legend<Dayi>("Majidi", "shoot_copy", 1, "ANIM_END").gameObject;
			// The keeper object and the face-off screen both forward their animation events to
			// this one manager.
			keeperObject.AddComponent<KeeperAnimationEvents>().manager = keepers;
			manager.KeeperFaceOffScreen.AddComponent<KeeperAnimationEvents>().manager = keepers;
			keepers.goalKeeper = keeperObject;
			keepers.playerAvatar = avatar.GetComponent<PlayerAvatar>();
			// Eight keepers. Keeper i is placed at 6000*i - 1000, so 5000, 11000 ... 47000. Its
			// per-level pass speed is 500 + 100*i - 20*level: keeper 1 needs 600 at level 0 and
			// 380 at level 11, and keeper 8 needs 1300 at level 0. Speed reduction falls from 150
			// to 40.
			keepers.goalKeepers = Enumerable.Range(1, 8).Select(i => new GoalKeeperParams
			{
				distanceToPlace = 6000 * i - 1000,
				speedToPass = Enumerable.Range(0, 12).Select(l => 500 + 100 * i - 20 * l).ToList(),
				minSpeedToAutoPass = 1100,
				speedReduction = Enumerable.Range(0, 12).Select(l => 150f - 10 * l).ToList(),
				TapsNeededToFill = 10, minTapsNeededToFill = 5, maxTapsNeededToFill = 15,
				DecreaseRatio = 0.004f, duration = 3, DayiSpeedBoost = 300,
			}).ToList();
			keepers.gkSounds = new GKAudios { spin = Clip("spin"), jump = Clip("jump"), crowd = Clip("crowd"), crowdHappy = Clip("crowdHappy"), Defeated = Clip("defeated"), FaceOff = Clip("faceOff"), shoot = Clip("shoot"), stand = Clip("stand") };
			var spawn = spawnerObject.AddComponent<SpawnController>();
			spawn.totalDefenderCount = 6;
			spawn.rightSpawner = new Spawner();
			spawn.leftSpawner = new Spawner();
			// Pools start with 10 coins and 4 hit smokes. Each enemy adds a pool of 3 and each
			// special a pool of 1, keyed by its poolName.
			var pools = Make("PoolManager").AddComponent<PoolManager>();
			var coin = Runtime.MakePrefab(new GameObject("Coin"));
			coin.AddComponent<tk2dSpriteAnimator>();
			var smoke = Runtime.MakePrefab(new GameObject("HitSmoke"));
			smoke.AddComponent<tk2dSpriteAnimator>();
			smoke.AddComponent<HitSmokeComponent>();
			pools.pools = new List<PoolManager.Pool>
			{
				new PoolManager.Pool { poolName = "COIN", prefab = coin, initialCount = 10 },
				new PoolManager.Pool { poolName = "HIT_SMOKE", prefab = smoke, initialCount = 4 },
			};

			// The enemies: a runner, a flying gem and a colour bucket, each with its pool.
			var runner = Enemy<NormalDefender>("Defender", HelperClasses.DefenderTypes.Normal);
			var gem = Enemy<FlyingGem>("FlyingGem", HelperClasses.DefenderTypes.FlyingGem);
			// The flying gem gets a sprite animator on top of the usual enemy parts.
			gem.gameObject.AddComponent<tk2dSpriteAnimator>();
			var bucket = Enemy<ColorBucket>("ColorBucket", HelperClasses.DefenderTypes.ColorBucket);
			bucket.bucketAudio = new ColorBucketSounds { shelep = Clip("shelep"), swipeRaft = Clip("swipeRaft"), swipeBargasht = new[] { Clip("swipeBargasht") } };
			bucket.swipesNeededToAdvance = 2;
			foreach (var enemy in new Defender[] { runner, gem, bucket })
				pools.pools.Add(new PoolManager.Pool { poolName = enemy.poolName, prefab = enemy.gameObject, initialCount = 3 });
			// Areas 0 to 8. One list instance is shared by every spawner entry below, so changing
			// it changes them all.
			var worlds = Enumerable.Range(0, 9).ToList();

			// The specials, each spawned only once its upgrade level is above 0.
			var klose = Pickup<MiroslavKlose>("MiroslavKlose", HelperClasses.SpecialTypes.MiroslavKlose);
			// Replaces the common maxSpeedBonus of 300 with 5.
			klose.maxSpeedBonus = 5;
			var kagero = Pickup<KakeroYuga>("KakeroYuga", HelperClasses.SpecialTypes.KakeroYuga, ("runSlow_copy", 1, null), ("runFast_copy", 1, null), ("shoot_copy", 0.6f, "ANIM_SHOOT@0.3 ANIM_END"));
			kagero.TapsFillAmount = 0.15f;
			kagero.DecreaseRatio = 0.3f;
			kagero.DecreaseRatioChangeRate = 0.1f;
			// Replaces the common list of 0 to 120 with 0, 0.02 ... 0.12.
			kagero.specialLevelSpeedBoost = Enumerable.Range(0, 7).Select(i => 0.02f * i).ToList();
			kagero.kakeroSounds = new KakeroAudios { run = Clip("run"), shoot = Clip("shoot") };
			var lampard = Pickup<Lampard>("Lampard", HelperClasses.SpecialTypes.Lampard, ("stopSine_stop_copy", 1, null), ("stopSine_bargardun_copy", 0.8f, "SHOOT_ANIMATION_END"), ("stopSine_finish_copy", 1, null));
			// Replaces the common 3 second duration.
			lampard.duration = 0.3f;
			lampard.ShotPowerAddition = 0.25f;
			lampard.lampaurdios = new LampardAudios { stopSine = Clip("stopSine"), bargardunShoot = Clip("bargardunShoot"), swipes = new[] { Clip("swipe1"), Clip("swipe2"), Clip("swipe3") } };
			var motorFan = Pickup<MotorFan>("MotorFan", HelperClasses.SpecialTypes.MotorFan, ("idle_copy", 1, null), ("takCharkh_begin_copy", 0.5f, "ANIM_END"), ("takCharkh_idle_copy", 1, null), ("takCharkh_finish_copy", 0.5f, "ANIM_END"));
			motorFan.minimumPerfectStart = 0.5f;
			motorFan.maxPerfectStart = 0.8f;
			motorFan.increaseRatio = 0.02f;
			motorFan.highSpeedBonus = 400;
			motorFan.medSpeedBonus = 250;
			motorFan.lowSpeedBonus = 100;
			motorFan.motorSounds = new MotorFanAudios { motroIdle = Clip("motorIdle"), motorRise = Clip("motorRise"), motorEnd = Clip("motorEnd"), Shoot = Clip("shoot") };
			var boogh = Pickup<BooghAli>("BooghAli", HelperClasses.SpecialTypes.BooghAli);
			boogh.booghBaseTime = 0.4f;
			boogh.booghRandomness = 0.2f;
			boogh.booghCorrentTime = 0.5f;
			boogh.cooldownBetweenBooghs = 0.3f;
			boogh.highSpeedBonusPercent = 1f / 3;
			boogh.medSpeedBonusPercent = 0.2f;
			boogh.lowSpeedBonusPercent = 0.05f;
			boogh.booghAudio = new BooghAliAudios { boogh_1 = Sounds("boogh1_", 3), boogh_2 = Sounds("boogh2_", 3), boogh_3 = Sounds("boogh3_", 3), bc_1 = Clip("bc1"), bc_2 = Clip("bc2") };
			var kite = Pickup<Kite>("Kite", HelperClasses.SpecialTypes.Kite, ("runSlow_copy", 1, null), ("runFast_copy", 1, null));
			var specials = new Special[] { klose, kagero, lampard, motorFan, boogh, kite };
			foreach (var special in specials)
				pools.pools.Add(new PoolManager.Pool { poolName = special.poolName, prefab = special.gameObject, initialCount = 1 });
			// Both sides first get the same defenders, specials and placement: spawn x from 900 to
			// 1400 and delete offsets from 700 to 2000.
			foreach (var side in new[] { spawn.rightSpawner, spawn.leftSpawner })
			{
				// Runners spawn from the start, with chance 60 to 82 by level. Airborne flying
				// gems unlock at 3000 with 20 to 42. Buckets unlock at 6000 with 15 to 26.
				side.defenders = new List<DefenderSpawnerData>
				{
					new DefenderSpawnerData { prefab = runner.gameObject, spawnChance = Levels(60, 2), minSpeed = -150, maxSpeed = -50, minSpawnNo = 1, maxSpawnNo = 2, AreasToSpawn = worlds },
					new DefenderSpawnerData { prefab = gem.gameObject, spawnChance = Levels(20, 2), isAirBorn = true, minSpeed = -60, maxSpeed = 0, distanceToUnlock = 3000, AreasToSpawn = worlds },
					new DefenderSpawnerData { prefab = bucket.gameObject, spawnChance = Levels(15, 1), minSpeed = -100, maxSpeed = -50, distanceToUnlock = 6000, AreasToSpawn = worlds },
				};
				// The chance per special level is 0 at level 0, then 50, 60 ... up to 100 at level
				// 6. Every special unlocks at 2000.
				side.specials = specials.Select(special => new SpecialSpawnerData { prefab = special.gameObject, specialType = special.specialType, spawnChance = Enumerable.Range(0, 7).Select(l => l == 0 ? 0f : 40 + 10 * l).ToList(), minSpeed = -100, maxSpeed = -50, distanceToUnlock = 2000, AreasToSpawn = worlds }).ToList();
				side.specialSpawnChance = 40;
				side.player = avatar.GetComponent<PlayerAvatar>();
				side.minSpawnX = 900;
				side.maxSpawnX = 1400;
				side.minOffsetToDeleteX = 700;
				side.maxOffsetToDeleteX = 2000;
			}
			// From behind, runners overtake the ball.
			spawn.leftSpawner.defenders = new List<DefenderSpawnerData> { new DefenderSpawnerData { prefab = runner.gameObject, spawnChance = Levels(60, 2), dependantOnBallSpeed = true, minSpeed = 100, maxSpeed = 200, AreasToSpawn = worlds } };
			spawn.leftSpawner.minSpawnX = -600;
			spawn.leftSpawner.maxSpawnX = -400;

			// Runs last because it reads the UIManager panels and buttons set above.
			PlayMenus.Build(manager, blueAtlas, leaderboardUrl);
		}
	}
}
