/*
 * Plays whole shots from the first launch: the launch bar, the tap that shoots, a run to the end
 * screen, the shop and back, a colour bucket hit, pause, and how the tap's timing changes the
 * distance. RunToTheEndScreen is shared by two tests; it shoots, checks after five seconds that
 * gold was earned and a defender was spawned, then waits forty more seconds and returns the
 * screen. Each test builds its own HostRun with a fixed seed, so seeded outcomes such as which
 * splash stays stay the same between runs.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayTests
	{
		[Fact]
		public void TheFirstPlayLaunchesThenATapShootsTheBall()
		{
			using (var run = new HostRun("int\tGV\t0\n"))
			{
				// Listening starts before Play, and this tap comes at no chosen moment, so only
				// PerfectLaunchFailed is heard.
				var perfect = HostRun.Listen("PerfectLaunch", "PerfectLaunchFailed");
				run.Run("wait 1", "click Play", "wait 1");
				var screen = run.Host.Run("show");
				Assert.Contains("state: Launch", screen);
				Assert.Contains("ball: Idle", screen);
				Assert.Contains("UI Root/LaunchBar/Gauge", screen);
				Assert.DoesNotContain("UI Root/HUD/", screen);
				// The first Play already stores jumpToShop=True, the flag the shop tests set
				// directly so that Play opens the shop.
				Assert.Contains("jumpToShop=True", run.Host.Run("prefs"));
				Assert.Equal("ShopMusic", Camera.main.GetComponent<AudioSource>().clip.name);

				run.Run("tap", "wait 1");
				screen = run.Host.Run("show");
				Assert.Contains("state: Play", screen);
				Assert.Contains("ball: Rise", screen);
				Assert.Contains("UI Root/HUD/Distance", screen);
				Assert.Equal(new[] { "PerfectLaunchFailed" }, perfect);
				Assert.True(MainGameController.Instance.Player.CurrentRunDistanceTravelled > 0);
			}
		}

		static string RunToTheEndScreen(HostRun run)
		{
			run.Run("wait 1", "click Play", "wait 1", "tap", "wait 5");
			Assert.True(MainGameController.Instance.Player.moneyEarnedThisRound > 0);
			// The names of all scene objects are joined so one Contains can check that some
			// defender clone exists.
			Assert.Contains("Defender(Clone)", string.Join(" ", Runtime.SceneObjects().Select(g => g.name)));
			// Forty more seconds let the ball stop and the keeper save before the screen is taken.
			return run.Run("wait 40", "show");
		}

		[Fact]
		public void ARunEndsOnTheEndScreenAndItsStatsAreKept()
		{
			using (var run = new HostRun("int\tGV\t0\n"))
			{
				var screen = RunToTheEndScreen(run);
				Assert.Contains("state: EndResults", screen);
				Assert.Contains("keeper: KeeperSaved", screen);
				var player = MainGameController.Instance.Player;
				// On a first run the run's distance becomes the best distance.
				Assert.Equal(player.CurrentRunDistanceTravelled, player.BestDistance);
				// The end screen shows the best distance divided by 60 and truncated: a best of
				// 6000 would show 100.
				Assert.Contains("UI Root/EndLevelScreen/Panel/Distance: " + (int)(player.BestDistance / 60), screen);
				Assert.Contains("UI Root/EndLevelScreen/Panel/Money: " + player.currentMoney, screen);
				// Levels were gained: the popup shows the shop items unlocked at the new level.
				Assert.Contains("UI Root/EndLevelScreen/Panel/LevelUpPopUp/Grid/UnlockedItem(Clone): maxspeed", run.WaitFor("LevelUpPopUp/Grid/UnlockedItem(Clone)"));
				run.Run("click LevelUpPopUp/Close");
				Assert.DoesNotContain("LevelUpPopUp", run.Host.Run("show"));

				// The best line from the end screen must appear again after Restart on the same
				// data folder, so the best distance was saved.
				string best = screen.Split('\n').First(l => l.StartsWith("best: "));
				run.Restart();
				Assert.Contains(best, run.Run("wait 1", "show"));
			}
		}

		[Fact]
		public void AfterARunTheShopComesItsPlayButtonLaunchesAndEscapeStartsAgain()
		{
			using (var run = new HostRun("int\tGV\t0\n"))
			{
				RunToTheEndScreen(run);
				// After a run Play opens the shop, and its PlayButton goes straight to the launch.
				run.Run("click Play", "wait 1");
				Assert.Contains("state: Shop", run.Host.Run("show"));
				run.Run("click PlayButton", "wait 1");
				Assert.Contains("state: Launch", run.Host.Run("show"));

				// BackToMenu on the pause menu returns to the shop, not to the menu scenes.
				run.Run("tap", "wait 1", "click Pause", "click BackToMenu", "wait 1");
				Assert.Contains("state: Shop", run.Host.Run("show"));
				// The controller is held before Escape; afterwards Unity's == null reports it
				// destroyed, and scene 2 is loaded.
				var controller = MainGameController.Instance;
				run.Run("key Escape", "wait 2");
				Assert.True(controller == null);
				Assert.Contains("scene: 2", run.Host.Run("show"));
			}
		}

		/// <summary>A colour bucket met two seconds into a shot, as the spawner places one.</summary>
		[Fact]
		public void AColourBucketHitCoversTheScreenAndSwipesWipeItASplashAtATime()
		{
			using (var run = new HostRun("int\tGV\t0\n", 2))
			{
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 2");
				// The bucket is set up by hand the way a spawner places one: taken from the pool,
				// put at the ball, given speed -50, its state machine started with CREATE_COMMAND,
				// and listed in the right spawner's spawnedDefs.
				var spawner = Object.FindObjectOfType<SpawnController>().rightSpawner;
				var bucket = PoolManager.Instance.GetObject("ColorBucket").GetComponent<ColorBucket>();
				bucket.transform.position = GameHost.Find("Ball").transform.position;
				bucket.gameObject.SetActive(true);
				bucket.Speed = -50;
				bucket.InitStateMachine();
				bucket.spawner = spawner;
				bucket.PushEvent("CREATE_COMMAND");
				spawner.spawnedDefs.Add(bucket.gameObject);
				var splash = GameHost.Find("ColorWipeUI").GetComponent<ColorBucketUI>();
				// Splash5 showing within 2 s means the hit covered the screen.
				run.WaitFor("UI Root/ColorWipeUI/Splash5", 2);
				// A swipe's drag counts three times and two counts hide a splash, any of the five: three
				// swipes leave one, on this seed the first.
				run.Run("swipe", "swipe", "swipe", "wait 0.1");
				Assert.Equal(1, splash.textures.Count(t => t.enabled));
				Assert.False(splash.textures[4].enabled);
				// A fourth swipe hides the last splash: the wipe UI leaves the screen and the
				// bucket is deactivated.
				run.Run("swipe", "wait 0.1");
				Assert.DoesNotContain("ColorWipeUI", run.Host.Run("show"));
				Assert.False(bucket.gameObject.activeSelf);
			}
		}

		[Fact]
		public void PauseStopsTheRunAndATapWhilePausedChangesNothing()
		{
			using (var run = new HostRun("int\tGV\t0\n"))
			{
				// While paused, a tap and a second of waiting leave the whole show dump unchanged.
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 2", "click Pause");
				var paused = run.Host.Run("show");
				Assert.Contains("state: Paused", paused);
				Assert.Contains("UI Root/PauseMenu/Resume", paused);
				Assert.DoesNotContain("UI Root/HUD/", paused);
				run.Run("tap", "wait 1");
				Assert.Equal(paused, run.Host.Run("show"));

				// Resume brings back play and the HUD, and the dump moves on from the paused one.
				run.Run("click Resume", "wait 0.5");
				var playing = run.Host.Run("show");
				Assert.Contains("state: Play", playing);
				Assert.Contains("UI Root/HUD/Distance", playing);
				Assert.NotEqual(paused, playing);
			}
		}

		[Fact]
		public void TwoRunsWithOtherTapsGoOtherDistances()
		{
			var distances = new List<float>();
			// The two runs differ only in how long the launch screen waits before the tap, 0.2 or
			// 0.7 s, and that must change the distance after three seconds.
			foreach (var wait in new[] { "wait 0.2", "wait 0.7" })
				using (var run = new HostRun("int\tGV\t0\n"))
				{
					run.Run("wait 1", "click Play", wait, "tap", "wait 3");
					distances.Add(MainGameController.Instance.Player.CurrentRunDistanceTravelled);
				}
			Assert.NotEqual(distances[0], distances[1]);
		}
	}
}
