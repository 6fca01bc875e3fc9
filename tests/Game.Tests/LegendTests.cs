/*
 * Plays the red side's first shot into the goalkeeper face-off and checks each way past it:
 * tapping through the keeper's resistance, paying a gem for the striker, reviving a stopped ball
 * with a gem, the midfielder head start, and ending the shot from the revive menu. HostRun.Listen
 * starts recording broadcasts before each run begins, so the asserted lists hold only what the
 * game sent during that run. State is read from the show dump and from MainGameController and
 * scene components found while the run goes on.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The goalkeeper's challenge and the legends, on the red side's first shot.</summary>
	public class LegendTests
	{
		/// <summary>
		/// GV 0 with CHM 2: two gems, the count that the end screen's "gems: 2" and the revive's
		/// gem spending read back.
		/// </summary>
		const string RedWithGems = "int\tGV\t0\nint\tCHM\t2\n";

		[Fact]
		public void TappingThroughTheKeepersResistanceScoresAndTheBallGoesOn()
		{
			using (var run = new HostRun(RedWithGems))
			{
				var heard = HostRun.Listen("BeatKeeper");
				run.Run("wait 1", "click Play", "wait 1", "tap");
				// The face-off shows vs_head_gk_0 and theme 0 is active; beating this keeper moves
				// currentGoalKeeperIndex to 1 and the background off theme 0.
				var faceOff = run.WaitFor("UI Root/KeeperFaceOff/GK: vs_head_gk_0");
				Assert.Contains("ball: GoalKeeperChallenge", faceOff);
				Assert.Equal(0, Object.FindObjectOfType<UIBackManager>().activeTheme);
				var ball = GameHost.Find("Ball").GetComponent<BallMovement>();
				// The second listener captures the speed at the moment BeatKeeper is broadcast,
				// not after the later two-second wait.
				float before = ball.Speed, after = 0;
				Messenger.AddListener("BeatKeeper", () => after = ball.Speed);
				run.TapPastTheKeeper();
				run.Run("wait 2");
				var screen = run.Host.Run("show");
				Assert.Contains("keeper: Idle", screen);
				Assert.DoesNotContain("ball: GoalKeeperChallenge", screen);
				// A single BeatKeeper shows that the 25 taps of TapPastTheKeeper score once,
				// however many the resistance needed.
				Assert.Equal(new[] { "BeatKeeper" }, heard);
				Assert.Equal(1, MainGameController.Instance.Player.currentGoalKeeperIndex);
				Assert.NotEqual(0, Object.FindObjectOfType<UIBackManager>().activeTheme);
				// The goal costs a share of the speed.
				Assert.True(after < before * 0.9f);
			}
		}

		[Fact]
		public void TheStrikerForAGemScoresWithoutTapsAndEachGoalMovesTheBackgroundOn()
		{
			// Seed 1 and three gems, one for each of the three strikers bought below.
			using (var run = new HostRun("int\tGV\t0\nint\tCHM\t3\n", 1))
			{
				var heard = HostRun.Listen("Striker", "BeatKeeper");
				run.Run("wait 1", "click Play", "wait 1", "tap");
				run.WaitFor("UI Root/KeeperFaceOff/STButton");
				int gems = MainGameController.Instance.Player.currentGems;
				run.Run("click STButton", "wait 0.5");
				// Each striker costs exactly one gem.
				Assert.Equal(gems - 1, MainGameController.Instance.Player.currentGems);
				Assert.Contains("UI Root/KeeperFaceOff/PlayerHead: VSSTR", run.Host.Run("show"));
				// The resistance phase still comes, but no KageroBar is shown, because the striker
				// scores with no taps.
				Assert.DoesNotContain("UI Root/KageroBar", run.WaitFor("keeper: Resistance"));
				run.WaitFor("keeper: Idle");
				Assert.Equal(new[] { "Striker", "BeatKeeper" }, heard);
				// Two more keepers passed with strikers make three goals in all, and each one
				// moves the theme on by one, so it ends at 3.
				for (int i = 0; i < 2; i++)
				{
					run.WaitFor("UI Root/KeeperFaceOff/STButton");
					run.Run("click STButton");
					run.WaitFor("keeper: Idle");
				}
				// Themes 1 to 8 follow each other; 0 is the keeper's own.
				Assert.Equal(3, Object.FindObjectOfType<UIBackManager>().activeTheme);
			}
		}

		[Fact]
		public void AGemRevivesTheBallWhenItStopsAndTooFewGemsSayNotEnough()
		{
			using (var run = new HostRun(RedWithGems))
			{
				var heard = HostRun.Listen("GK");
				run.Run("wait 1", "click Play", "wait 1", "tap");
				run.TapPastTheKeeper();
				// Once the ball stops after the first goal, the revive offer's gem button reads 1,
				// the one gem it takes below.
				var offer = run.WaitFor("UI Root/ReviveMenu/ButtonUseGem/TextLabel: 1");
				Assert.Contains("ball: ShotEnded", offer);
				int gems = MainGameController.Instance.Player.currentGems;
				// Paying shows the goalkeeper show-off and broadcasts GK, and within 5 s the ball
				// rises again.
				run.Run("click ButtonUseGem", "wait 1");
				Assert.Contains("UI Root/AbedzadehShowOff/Goalkeeper", run.Host.Run("show"));
				run.WaitFor("ball: Rise", 5);
				Assert.Equal(gems - 1, MainGameController.Instance.Player.currentGems);
				Assert.Equal(new[] { "GK" }, heard);

				// With the gems forced to 0 and the menu reactivated by hand, the same button
				// shows NotEnough.
				MainGameController.Instance.Player.currentGems = 0;
				GameHost.Find("ReviveMenu").SetActive(true);
				run.Run("click ButtonUseGem");
				Assert.Contains("UI Root/ReviveMenu/NotEnough", run.Host.Run("show"));
			}
		}

		[Fact]
		public void AHeadStartBringsTheMidfielderWhoLaunchesTheBall()
		{
			using (var run = new HostRun(RedWithGems))
			{
				var heard = HostRun.Listen("Midfielder");
				// Clicking Midfielder on the launch screen spends a gem: the two given become the
				// one shown.
				run.Run("wait 1", "click Play", "wait 1", "click Midfielder", "wait 1");
				var showOff = run.Host.Run("show");
				Assert.Contains("UI Root/MahdavikiaShowOff/Midfielder: VSMFR", showOff);
				Assert.Contains("gems: 1", showOff);
				// After another 2.5 s the show-off is over, the ball has been launched and the run
				// is in play with distance travelled.
				run.Run("wait 2.5");
				Assert.Contains("state: Play", run.Host.Run("show"));
				Assert.Equal(new[] { "Midfielder" }, heard);
				Assert.True(MainGameController.Instance.Player.CurrentRunDistanceTravelled > 0);
			}
		}

		[Fact]
		public void TheReviveOffersEndButtonEndsTheShot()
		{
			using (var run = new HostRun(RedWithGems))
			{
				run.Run("wait 1", "click Play", "wait 1", "tap");
				run.TapPastTheKeeper();
				// ButtonEnd turns the revive down: the menu closes, the end results come at once
				// and both gems are kept.
				run.WaitFor("UI Root/ReviveMenu/ButtonEnd");
				run.Run("click ButtonEnd", "wait 0.1");
				var screen = run.Host.Run("show");
				Assert.Contains("state: EndResults", screen);
				Assert.DoesNotContain("UI Root/ReviveMenu", screen);
				Assert.Contains("gems: 2", screen);
			}
		}
	}
}
