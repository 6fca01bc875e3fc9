using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// Scene 4, the play scene: the ball, the avatar, the UI that UIManager switches, the
	/// backgrounds, the spawner with the goalkeeper manager, and the pools. Tuning values are plain
	/// where the real ones are unknown.
	/// </summary>
	public static class PlayScene
	{
		static AudioClip Clip(string name) { return new AudioClip { name = name }; }
		static UIAtlas Atlas(string name) { return Runtime.MakePrefab(new GameObject(name)).AddComponent<UIAtlas>(); }

		static GameObject Panel(string name, Transform parent, params string[] children)
		{
			var go = Make(name, parent);
			foreach (var child in children) Widget<UISprite>(child, go.transform).spriteName = child;
			return go;
		}

		public static BallParams BallTuning()
		{
			return new BallParams
			{
				MaxSpeed = Enumerable.Range(0, 12).Select(i => 1200 + 100 * i).ToList(),
				RiseAngle = 45,
				Gravity = 600,
				SlamSpeed = 900,
				SlamYOnlySpeedBoost = 300,
				SlamHorizontalSpeedBoost = 100,
				GroundYPosition = 0,
				MaxBallHeight = 900,
				SpeedReductionOnHitGround = Enumerable.Range(0, 12).Select(i => 0.3f - 0.015f * i).ToList(),
				YOnlySpeedBoostOnHitGround = Enumerable.Range(0, 12).Select(i => 10f * i).ToList(),
				launchSpeedBoost = Enumerable.Range(0, 12).Select(i => 1f + 0.05f * i).ToList(),
				StopBallSpeed = 60,
				slamUpgrades = Enumerable.Range(0, 12).Select(i => new slamUpgrade { slamAmount = 1 + i / 3, slamRange = 100 }).ToList(),
				slamRegenerationMaxTime = 5,
			};
		}

		public static void Build()
		{
			var blueAtlas = Atlas("BlueAtlas");

			var cameraObject = Make("Main Camera", tag: "MainCamera");
			cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<AudioSource>().clip = Clip("Theme0Music");
			cameraObject.AddComponent<CameraMovement>().backCamera = Make("BackCamera").transform;

			var uiCamera = Make("UICamera").AddComponent<Camera>();
			uiCamera.orthographicSize = 360;

			// The ball: its sprite animator, three audio sources, and the parts it shows and hides.
			var ballObject = Make("Ball", tag: "Player");
			ballObject.AddComponent<BoxCollider>().size = new Vector3(30, 30, 30);
			ballObject.AddComponent<MeshRenderer>();
			ballObject.AddComponent<tk2dSprite>().SetSprite("ball");
			for (int i = 0; i < 3; i++) ballObject.AddComponent<AudioSource>();
			var ballShadow = Make("Shadow", ballObject.transform);
			ballShadow.AddComponent<MeshRenderer>();
			Make("Sprite", ballObject.transform).AddComponent<tk2dSpriteAnimator>().library = new List<tk2dSpriteAnimationClip>
			{
				new tk2dSpriteAnimationClip { name = "Shoot", frames = 6, fps = 12 },
				new tk2dSpriteAnimationClip { name = "SpinVert", frames = 8, fps = 20, wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop },
				new tk2dSpriteAnimationClip { name = "SlamLoop", frames = 8, fps = 20, wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop },
				new tk2dSpriteAnimationClip { name = "Slam", frames = 6, fps = 12 },
			};
			var ball = ballObject.AddComponent<BallMovement>();
			ball.BallParameters = BallTuning();
			ball.ballAudios = new BallAudioClips { shootSFXs = new List<AudioClip> { Clip("shoot") }, hitGroundSFXs = new List<AudioClip> { Clip("hitGround") }, slamSFX = Clip("slam"), slamHit = Clip("slamHit"), slamError = Clip("slamError") };
			ball.audioPerfectCannon = Clip("perfectCannon");
			ballObject.AddComponent<InputManager>().NGUI_Camera = uiCamera;

			var flag = Make("BestDistanceFlag");
			flag.AddComponent<MeshRenderer>();
			flag.AddComponent<tk2dSprite>().SetSprite("best-score-flag");
			flag.AddComponent<FlagSelector>();
			ball.highScoreIndicator = flag;

			var avatar = Make("PlayerAvatar", tag: "PLAYER_AVATAR");
			avatar.transform.position = new Vector3(-90, -6, 0);
			avatar.AddComponent<PlayerAvatar>();
			Make("Body", avatar.transform).AddComponent<SkinnedMeshRenderer>();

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

			manager.LaunchBar = Panel("LaunchBar", ui.transform);
			var gauge = manager.LaunchBar.AddComponent<LaunchGaugeController>();
			gauge.gauge = Widget<UIFilledSprite>("Gauge", manager.LaunchBar.transform);
			gauge.gauge.spriteName = "gauge";
			ball.launchGauge = gauge;

			manager.HeadStartMenu = Panel("HeadStartMenu", ui.transform);
			manager.MFButton = Widget<UISprite>("Midfielder", manager.HeadStartMenu.transform);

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
			ball.nuclearButton = nuclear.AddComponent<Nuclear>();
			var potion = Button("SlamPotion", manager.HUD.transform);
			hud.slamPotion = potion.AddComponent<UISlicedSprite>();
			potion.AddComponent<UIButton>();
			ball.slamPotionButton = potion.AddComponent<SlamPotion>();
			hud.closeOption = Widget<UISlicedSprite>("CloseOption", manager.HUD.transform);

			manager.SlamBar = Panel("SlamBar", ui.transform);
			manager.SlamBar.AddComponent<UIGrid>().cellWidth = 40;
			var slamUI = manager.SlamBar.AddComponent<SlamUIManager>();
			slamUI.blueAtlas = blueAtlas;
			var slamIcon = Runtime.MakePrefab(new GameObject("SlamIcon"));
			slamIcon.AddComponent<SlamIconManager>();
			Widget<UIFilledSprite>("Fill", slamIcon.transform).spriteName = "slam";
			slamUI.slamObject = slamIcon;
			ball.slamManager = slamUI;

			manager.PauseMenu = Panel("PauseMenu", ui.transform);
			manager.PauseContinueBtn = Button("Resume", manager.PauseMenu.transform).AddComponent<UISlicedSprite>();
			manager.PauseContinueBtn.gameObject.AddComponent<ResumeButton>();
			manager.PauseMenuBtn = Button("BackToMenu", manager.PauseMenu.transform).AddComponent<UISlicedSprite>();
			manager.PauseMenuBtn.gameObject.AddComponent<BackToMenuButton>();

			manager.ReviveMenu = Panel("ReviveMenu", ui.transform);
			var useGem = Button("ButtonUseGem", manager.ReviveMenu.transform);
			Widget<UILabel>("TextLabel", useGem.transform);
			manager.GKGemBtn = useGem.AddComponent<UISlicedSprite>();
			manager.GKEndBtn = Button("ButtonEnd", manager.ReviveMenu.transform).AddComponent<UISlicedSprite>();

			manager.KeeperFaceOffScreen = Panel("KeeperFaceOff", ui.transform);
			manager.GK = Widget<UISprite>("GK", manager.KeeperFaceOffScreen.transform);
			manager.GKLeftBanner = Widget<UISprite>("LeftBanner", manager.KeeperFaceOffScreen.transform);
			manager.GKButton = Widget<UISprite>("GKButton", manager.KeeperFaceOffScreen.transform);
			manager.STButton = Widget<UISlicedSprite>("STButton", manager.KeeperFaceOffScreen.transform);
			manager.MahdavikiaShowOff = Panel("MahdavikiaShowOff", ui.transform);
			manager.MahdavikiaShowOff.AddComponent<Animation>();
			manager.Midfielder = Widget<UISprite>("Midfielder", manager.MahdavikiaShowOff.transform);
			manager.MFLeftBanner = Widget<UISprite>("LeftBanner", manager.MahdavikiaShowOff.transform);
			manager.AbedzadehShowOff = Panel("AbedzadehShowOff", ui.transform);
			manager.AbedzadehShowOff.AddComponent<Animation>();
			manager.FlashObject = Panel("Flash", ui.transform);
			manager.ObjectiveMenu = Panel("ObjectiveMenu", ui.transform);
			manager.ShopMenu = Panel("ShopMenu", ui.transform);
			manager.ShopPanel = Panel("ShopPanel", manager.ShopMenu.transform);
			manager.LeaderBoardPanel = Panel("LeaderBoardPanel", ui.transform);

			var back = Make("UIBackground", tag: "UIBACKGROUND").AddComponent<UIBackManager>();
			back.themes = Enumerable.Range(0, 3).Select(i => Make("Theme" + i, back.transform)).ToList();
			var environment = Make("Background", tag: "BACKGROUND_ANCHOR").AddComponent<EnvironmentBackgroundManager>();
			environment.themeMusics = new List<AudioClip> { Clip("Theme0Music"), Clip("Theme1Music"), Clip("Theme2Music") };
			environment.themeStartDistances = new List<float> { 0, 20000, 40000 };

			// The spawner carries the goalkeeper manager; its sides place defenders ahead of the ball.
			var spawnerObject = Make("Spawner", tag: "SPAWNER");
			var keeperObject = Make("GoalKeeper", spawnerObject.transform);
			keeperObject.AddComponent<AudioSource>();
			var keepers = spawnerObject.AddComponent<GoalKeeperManager>();
			keepers.goalKeeper = keeperObject;
			keepers.playerAvatar = avatar.GetComponent<PlayerAvatar>();
			keepers.goalKeepers = Enumerable.Range(1, 8).Select(i => new GoalKeeperParams
			{
				distanceToPlace = 20000 * i,
				speedToPass = Enumerable.Range(0, 12).Select(l => 500 + 100 * i - 20 * l).ToList(),
				minSpeedToAutoPass = 1100,
				speedReduction = Enumerable.Range(0, 12).Select(l => 0.3f - 0.02f * l).ToList(),
				TapsNeededToFill = 10, minTapsNeededToFill = 5, maxTapsNeededToFill = 15,
				DecreaseRatio = 0.5f, duration = 3,
			}).ToList();
			keepers.gkSounds = new GKAudios { spin = Clip("spin"), jump = Clip("jump"), crowd = Clip("crowd"), crowdHappy = Clip("crowdHappy"), Defeated = Clip("defeated"), FaceOff = Clip("faceOff"), shoot = Clip("shoot"), stand = Clip("stand") };
			var spawn = spawnerObject.AddComponent<SpawnController>();
			spawn.totalDefenderCount = 6;
			spawn.rightSpawner = new Spawner();
			spawn.leftSpawner = new Spawner();
			foreach (var side in new[] { spawn.rightSpawner, spawn.leftSpawner })
			{
				side.defenders = new List<DefenderSpawnerData>();
				side.specials = new List<SpecialSpawnerData>();
				side.player = avatar.GetComponent<PlayerAvatar>();
			}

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
		}
	}
}
