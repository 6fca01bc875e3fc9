/*
 * Runs each tutorial tip against seeded prefs with tips enabled, driving the game by clicks, taps
 * and waits, and checks the screen text, the saved flags and counters, and the effects on play.
 * Seeds built from HostRun.TipsSeen with one or two keys cut out leave only those tips unseen.
 * Restart is used to check that shown tips stay saved across runs.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The boot scene's tutorial, one tip of each kind, on a player who has not seen them.</summary>
	public class TutorialTests
	{
		[Fact]
		public void TheFirstShotTipHoldsTheLaunchUntilDismissedAndIsNotShownAgain()
		{
			using (var run = new HostRun("int\tGV\t0\n", tips: true))
			{
				// With GV 0 and no tip keys stored, the first launch is due the first-shot tip.
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 1");
				var screen = run.Host.Run("show");
				// The state stays Launch while the tip is up.
				Assert.Contains("state: Launch", screen);
				Assert.Contains("TutorialController/Panel/Image: firstshoot", screen);
				// Dismissing the tip, then tapping, lets the shot go on into Play.
				run.Run("click TutorialController", "wait 0.5", "tap", "wait 1");
				screen = run.Host.Run("show");
				Assert.Contains("state: Play", screen);
				Assert.DoesNotContain("TutorialController/Panel", screen);

				// Back in the shop after a restart, its own tips come; the next launch has no tip.
				run.Restart();
				// The two clicks on TutorialController dismiss the shop's two tips before
				// PlayButton is pressed.
				run.Run("wait 1", "click Play", "wait 1", "click TutorialController", "click TutorialController", "click PlayButton", "wait 0.5");
				screen = run.Host.Run("show");
				Assert.Contains("state: Launch", screen);
				Assert.DoesNotContain("TutorialController/Panel", screen);
			}
		}

		[Fact]
		public void ShopTipsComeOneAVisitAndTheMenuTipsAreCountedInMBTI()
		{
			// jumpToShop 1 opens the run in the shop, and FirstShoot 1 marks the first-shot tip as
			// seen.
			using (var run = new HostRun("int\tGV\t0\nint\tjumpToShop\t1\nint\tFirstShoot\t1\n", tips: true))
			{
				run.Run("wait 1", "click Play", "wait 1");
				Assert.Contains("TutorialController/Panel/Image: shopintro", run.Host.Run("show"));
				// While a tip shows, the shop's play button does nothing.
				run.Run("click PlayButton", "wait 0.2");
				Assert.Contains("state: Shop", run.Host.Run("show"));
				run.Run("click TutorialController", "wait 0.2");
				var screen = run.Host.Run("show");
				Assert.Contains("TutorialController/Panel/Image: menubutton", screen);
				Assert.Contains("TutorialController/Arrow: arrow", screen);
				var prefs = run.Host.Run("prefs");
				// Dismissing the introduction saves ShopIntro, and showing the first menu tip
				// raises MBTI to 1.
				Assert.Contains("ShopIntro=True", prefs);
				Assert.Contains("MBTI=1", prefs);
				run.Run("click TutorialController", "wait 0.2");
				Assert.DoesNotContain("TutorialController/", run.Host.Run("show"));

				run.Restart();
				run.Run("wait 1", "click Play", "wait 1");
				// Neither the shop's introduction nor the first menu tip comes again: the second does.
				Assert.Contains("TutorialController/Panel/Description: " + ArabicSupport.ArabicFixer.Fix("جدول امتيازها را اينجا ببين"), run.Host.Run("show"));
			}
		}

		[Fact]
		public void TheConsumableTipWaitsForTheItemsCategoryWithoutAnError()
		{
			// Only Consumable is left unseen, and MBTI 2 places the menu tips past the first two.
			using (var run = new HostRun(HostRun.TipsSeen.Replace("int\tConsumable\t1\n", "") + "int\tGV\t0\nint\tjumpToShop\t1\nint\tMBTI\t2\n", tips: true))
			{
				run.Run("wait 1", "click Play", "wait 1");
				Assert.DoesNotContain("TutorialController/Panel", run.Host.Run("show"));
				// Opening the shop without the items category shown must not log an exception.
				Assert.DoesNotContain("Exception", run.Log);
				// Opening this category is what brings the consumable tip.
				run.Run("click Category(Clone)#3", "wait 0.1");
				Assert.Contains("TutorialController/Panel/Image: consumable", run.Host.Run("show"));
			}
		}

		[Fact]
		public void ADefenderHitTakesDownATipShownInFlight()
		{
			using (var run = new HostRun(HostRun.TipsSeen.Replace("int\tKakeroYuga\t1\n", "") + "int\tGV\t0\nint\tkageroYougaLvl\t1\n", tips: true))
			{
				int hits = 0;
				// Each Normal message is counted; the test expects none while the tip first shows
				// and some after a second.
				Messenger.AddListener("Normal", () => hits++);
				SpecialTests.Meet(run, "KakeroYuga");
				run.Run("wait 0.05");
				// The special's tip, which does not stop the game, is shown and saved.
				Assert.True(TutorialController.Instance.isActivated);
				Assert.Contains("KakeroYuga=True", run.Host.Run("prefs"));
				// No hit has come within 0.05 seconds, so the tip was shown before any hit.
				Assert.Equal(0, hits);
				run.Run("wait 1");
				Assert.True(hits > 0);
				Assert.False(TutorialController.Instance.isActivated);
				Assert.DoesNotContain("TutorialController/Panel", run.Host.Run("show"));
			}
		}

		[Fact]
		public void TwoTipsDueInOneFrameComeOneAfterTheOtherAndPayOneGem()
		{
			// GoalKeerper and Striker are unseen, and FirstKeeperSeen is stored as a string pref.
			using (var run = new HostRun(HostRun.TipsSeen.Replace("int\tGoalKeerper\t1\nint\tStriker\t1\n", "") + "int\tGV\t0\nstring\tFirstKeeperSeen\tTrue\n", tips: true))
			{
				run.Run("wait 1", "click Play", "wait 1", "tap");
				run.WaitFor("TutorialController/Panel/Image: goalkeerper");
				// The second tip's flag is not saved until it is shown in its turn.
				Assert.DoesNotContain("Striker", run.Host.Run("prefs"));
				run.Run("click TutorialController", "wait 0.1");
				Assert.Contains("TutorialController/Panel/Image: legends", run.Host.Run("show"));
				run.Run("click TutorialController", "wait 1");
				Assert.DoesNotContain("TutorialController/Panel", run.Host.Run("show"));
				// Two tips shown in turn leave one gem, not two.
				Assert.Equal(1, MainGameController.Instance.Player.currentGems);
			}
		}

		[Fact]
		public void ARunBeforeAnyMenuTipStartsWithNoSlams()
		{
			// Plays to the first shot with the given seed and returns the ball's
			// currentAvailableSlam.
			int Slams(string prefs)
			{
				using (var run = new HostRun(prefs, tips: true))
				{
					run.Run("wait 1", "click Play", "wait 0.5", "click TutorialController", "wait 0.5", "tap", "wait 1");
					return GameHost.Find("Ball").GetComponent<BallMovement>().currentAvailableSlam;
				}
			}
			// Without MBTI the run starts with 0 slams; with MBTI 1 it starts with 1.
			Assert.Equal(0, Slams("int\tGV\t0\n"));
			Assert.Equal(1, Slams("int\tGV\t0\nint\tMBTI\t1\n"));
		}
	}
}
