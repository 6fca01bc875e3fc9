using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The goalkeeper's challenge and the legends, on the red side's first shot.</summary>
	public class LegendTests
	{
		const string RedWithGems = "int\tGV\t0\nint\tCHM\t2\n";

		static List<string> Listen(params string[] messages)
		{
			var heard = new List<string>();
			foreach (var message in messages) Messenger.AddListener(message, () => heard.Add(message));
			return heard;
		}

		[Fact]
		public void TappingThroughTheKeepersResistanceScoresAndTheBallGoesOn()
		{
			using (var run = new HostRun(RedWithGems))
			{
				var heard = Listen("BeatKeeper");
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 22");
				var faceOff = run.Host.Run("show");
				Assert.Contains("UI Root/KeeperFaceOff/GK: vs_head_gk_0", faceOff);
				Assert.Contains("ball: GoalKeeperChallenge", faceOff);
				Assert.Equal(0, Object.FindObjectOfType<UIBackManager>().activeTheme);
				run.Run("wait 5");
				Assert.Contains("keeper: Resistance", run.Host.Run("show"));
				for (int i = 0; i < 25; i++) run.Host.Run("tap");
				run.Run("wait 2");
				var screen = run.Host.Run("show");
				Assert.Contains("keeper: Idle", screen);
				Assert.Contains("ball: Rise", screen);
				Assert.Equal(new[] { "BeatKeeper" }, heard);
				Assert.Equal(1, MainGameController.Instance.Player.currentGoalKeeperIndex);
				Assert.NotEqual(0, Object.FindObjectOfType<UIBackManager>().activeTheme);
			}
		}

		[Fact]
		public void TheStrikerForAGemScoresWithoutTaps()
		{
			using (var run = new HostRun(RedWithGems))
			{
				var heard = Listen("Striker", "BeatKeeper");
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 21.5", "click STButton", "wait 0.5");
				Assert.Contains("UI Root/KeeperFaceOff/PlayerHead: VSSTR", run.Host.Run("show"));
				run.Run("wait 7");
				Assert.Contains("ball: Rise", run.Host.Run("show"));
				Assert.Equal(new[] { "Striker", "BeatKeeper" }, heard);
				// One gem spent on the striker, one caught from a flying gem.
				Assert.Equal(2, MainGameController.Instance.Player.currentGems);
			}
		}

		[Fact]
		public void AGemRevivesTheBallWhenItStopsAndTooFewGemsSayNotEnough()
		{
			using (var run = new HostRun(RedWithGems))
			{
				var heard = Listen("GK");
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 27");
				for (int i = 0; i < 25; i++) run.Host.Run("tap");
				run.Run("wait 9");
				var offer = run.Host.Run("show");
				Assert.Contains("ball: ShotEnded", offer);
				Assert.Contains("UI Root/ReviveMenu/ButtonUseGem/TextLabel: 1", offer);
				int gems = MainGameController.Instance.Player.currentGems;
				run.Run("click ButtonUseGem", "wait 1");
				Assert.Contains("UI Root/AbedzadehShowOff/Goalkeeper", run.Host.Run("show"));
				run.Run("wait 3");
				Assert.Contains("ball: Rise", run.Host.Run("show"));
				Assert.Equal(gems - 1, MainGameController.Instance.Player.currentGems);
				Assert.Equal(new[] { "GK" }, heard);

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
				var heard = Listen("Midfielder");
				run.Run("wait 1", "click Play", "wait 1", "click Midfielder", "wait 1");
				var showOff = run.Host.Run("show");
				Assert.Contains("UI Root/MahdavikiaShowOff/Midfielder: VSMFR", showOff);
				Assert.Contains("gems: 1", showOff);
				run.Run("wait 2.5");
				Assert.Contains("state: Play", run.Host.Run("show"));
				Assert.Equal(new[] { "Midfielder" }, heard);
				Assert.True(MainGameController.Instance.Player.CurrentRunDistanceTravelled > 0);
			}
		}
	}
}
