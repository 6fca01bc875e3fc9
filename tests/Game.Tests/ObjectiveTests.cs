/*
 * Each test starts the game through HostRun with a prefs text that sets the pack number and which
 * objectives are saved as done. It then plays through host commands and reads the outcome from the
 * prefs dump, the shown screen, the console log and ObjectiveManager. On screen the objectives are
 * numbered from one, while the saved ObjectiveN prefs are numbered from zero, so the screen's
 * Objective1 is the pref Objective0. HostRun turns off parallel tests, so the singletons read here
 * belong to the run under test.
 */
using Host;
using UnityEngine;
using Xunit;
using static ArabicSupport.ArabicFixer;

namespace Game.Tests
{
	/// <summary>
	/// The objective packs built from the boot scene's objList, three a pack: 0 collect gold,
	/// distance, perfect launch; 1 slams, 50 defenders in a row, level 2; 3 upgrade the kite, beat a
	/// keeper, the midfielder; 5 get high up, gems, 5000 within five seconds.
	/// </summary>
	public class ObjectiveTests
	{
		/// <summary>The tap that shoots while the launch gauge is in its perfect zone.</summary>
		static void PerfectShot(HostRun run)
		{
			// The gauge is left to run a tenth of a second before its fill is polled.
			run.WaitFor("UI Root/LaunchBar/Gauge");
			run.Host.Run("wait 0.1");
			var gauge = GameHost.Find("Gauge").GetComponent<UIFilledSprite>();
			while (gauge.fillAmount < 0.88f) run.Host.Run("wait 0.02");
			// The fill is polled in 0.02 s steps, so the tap lands at most one step after the fill
			// reaches 0.88.
			run.Host.Run("tap");
		}

		[Fact]
		public void APackDoneIsPaidTheNextComesAndASkipFromTheEndScreenIsPaidInGems()
		{
			// Objective0 saved as 1 marks the pack's first objective as done, so the perfect shot
			// and the distance it covers finish pack 0.
			using (var run = new HostRun("int\tGV\t0\nint\tCHM\t4\nint\tObjective0\t1\n"))
			{
				run.Run("wait 1", "click Play");
				PerfectShot(run);
				run.WaitFor("state: EndResults");
				Assert.Contains("Done : " + "شوت کامل بزن ", run.Log);
				Assert.Contains("Done : " + "مسافت طی کن ", run.Log);
				var prefs = run.Host.Run("prefs");
				// Finishing pack 0 moves the game on to pack 1 and pays its reward, which includes
				// a slam potion.
				Assert.Contains("ObjectivePackNumber=1", prefs);
				Assert.Contains("slamPotion=1", prefs);
				// The new pack shows once the objectives' animation has played.
				var screen = run.WaitFor("Objective1/Description: " + Fix("اسلم بزن "), 5);
				Assert.Contains("Objectives/PackReward: " + Fix("جايزه : " + "1 الماس" + "200 طلا" + "100 امتياز تجربه" + "1 بمب"), screen);

				int gems = MainGameController.Instance.Player.currentGems;
				// The screen's Objective1 is the new pack's first objective. Answering No must
				// close the popup without spending anything.
				run.Run("click EndLevelScreen/Panel/Objectives/Objective1/Skip", "click No");
				Assert.DoesNotContain("UI Root/PopUpSkip/", run.Host.Run("show"));
				run.Run("click EndLevelScreen/Panel/Objectives/Objective1/Skip");
				Assert.Contains("UI Root/PopUpSkip/Description: " + Fix("رد مي كني؟"), run.Host.Run("show"));
				run.Run("click Yes");
				// A skip costs two gems and saves the skipped objective as done, here under
				// Objective0.
				Assert.Equal(gems - 2, MainGameController.Instance.Player.currentGems);
				Assert.Contains("Objective0=1", run.Host.Run("prefs"));
				Assert.Contains("EndLevelScreen/Panel/Objectives/Objective1/Done: done", run.Host.Run("show"));
			}
		}

		/// <summary>
		/// A pack saved as done is paid at the start and the next one counts each slam once; past the
		/// last pack the recycled ones start again from nothing.
		/// </summary>
		[Fact]
		public void APackSavedAsDoneMovesOnAtTheStart()
		{
			const string Done = "int\tObjective0\t1\nint\tObjective1\t1\nint\tObjective2\t1\nint\tObjective0Done\t7\n";
			using (var run = new HostRun("int\tGV\t0\nint\tMBTI\t1\n" + Done))
			{
				// The second tap, 1.5 s after the shot, is the slam.
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 1.5", "tap", "wait 0.1");
				Assert.Contains("ObjectivePackNumber=1", run.Host.Run("prefs"));
				// The start pays for pack 0, which was saved as done, and the payment shows as 100
				// money.
				Assert.Equal(100, MainGameController.Instance.Player.currentMoney);
				// One slam counts as 1, not once for each time it is seen.
				Assert.Equal(1, ObjectiveManager.Instance.GetCurrentObjectives().objectives[0].currentAmountDone);
			}
			using (var run = new HostRun("int\tGV\t0\nint\tObjectivePackNumber\t5\n" + Done))
			{
				run.Run("wait 1");
				// Pack 5 is the last one. With its objectives saved as done, the start sets the
				// pack number to 3, and pack 5's progress starts again from zero.
				Assert.Contains("ObjectivePackNumber=3", run.Host.Run("prefs"));
				var last = ObjectiveManager.Instance.objectivesPacks[5];
				Assert.False(last.isComplete);
				Assert.All(last.objectives, o => Assert.Equal(0, o.currentAmountDone));
			}
		}

		[Fact]
		public void UpgradesLegendsAndKeepersCountForTheirObjectivesAndTheirProgressShows()
		{
			using (var run = new HostRun("int\tGV\t0\nint\tjumpToShop\t1\nint\tObjectivePackNumber\t3\nint\tCM\t1000\nint\tCHM\t1\n"))
			{
				// With jumpToShop set, Play opens the shop, and buying an item with gold completes
				// pack 3's first objective, saved as Objective0.
				run.Run("wait 1", "click Play", "wait 1", "click Category(Clone)#2", "click Item(Clone)", "click ButtonGold");
				Assert.Contains("Objective0=1", run.Host.Run("prefs"));
				// UpgradeSpecial opens the objectives panel when it is done.
				var panel = run.Host.Run("show");
				Assert.Contains("UI Root/ObjectiveMenu/Objectives/Objective1/Done: done", panel);
				Assert.Contains("UI Root/ObjectiveMenu/Objectives/Objective2/Description: " + Fix("از دروازه بان بگذر "), panel);

				// Sending out the midfielder saves Objective2 before the keeper is met.
				run.Run("click Close", "click PlayButton", "wait 0.5", "click Midfielder", "wait 3");
				Assert.Contains("Objective2=1", run.Host.Run("prefs"));
				run.TapPastTheKeeper();
				// The keeper goes idle once the ball is past it, and that is when Objective1, the
				// keeper objective, is saved.
				run.WaitFor("keeper: Idle");
				Assert.Contains("Objective1=1", run.Host.Run("prefs"));
			}
		}

		[Fact]
		public void AnEndedRunResetsConsecutiveCountsAndATimedDistanceFails()
		{
			using (var run = new HostRun("int\tGV\t0\nint\tObjectivePackNumber\t1\n"))
			{
				// Ten seconds into the run, pack 1's defenders-in-a-row objective has counted
				// some.
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 10");
				var defenders = ObjectiveManager.Instance.GetCurrentObjectives().objectives[1];
				Assert.True(defenders.currentAmountDone > 0);
				run.WaitFor("state: EndResults");
				// The count is of defenders in a row, so the run's end resets it to zero and the
				// objective stays undone.
				Assert.Equal(0, defenders.currentAmountDone);
				Assert.False(defenders.isComplete);
				// Reaching level 2 at the end of the run is counted.
				Assert.Contains("Objective2=1", run.Host.Run("prefs"));
			}
			using (var run = new HostRun("int\tGV\t0\nint\tObjectivePackNumber\t5\n"))
			{
				run.Run("wait 1", "click Play", "wait 1", "tap");
				run.WaitFor("state: EndResults");
				// The run passes 5000 in distance, yet the objective, which needs that within five
				// seconds, is saved as not done.
				Assert.True(MainGameController.Instance.Player.CurrentRunDistanceTravelled > 5000);
				Assert.Contains("Objective2=0", run.Host.Run("prefs"));
			}
		}

		[Fact]
		public void TheObjectivesPanelSkipsForGemsAndTooFewChangeNothing()
		{
			using (var run = new HostRun("int\tGV\t0\nint\tjumpToShop\t1\nint\tCHM\t3\n"))
			{
				run.Run("wait 1", "click Play", "wait 1", "click Menuobjectives");
				var panel = run.Host.Run("show");
				Assert.Contains("UI Root/ObjectiveMenu/Objectives/Objective1/Description: " + Fix("سکه جمع کن "), panel);
				Assert.Contains("UI Root/ObjectiveMenu/Level: 1", panel);

				// The run starts from a CHM pref of 3, and a skip at two gems leaves 1 on screen.
				run.Run("click ObjectiveMenu/Objectives/Objective1/Skip", "click Yes");
				Assert.Contains("gems: 1", run.Host.Run("show"));
				Assert.Contains("Objective0=1", run.Host.Run("prefs"));
				// With one gem left, a second skip changes nothing: Objective1 stays 0, gems stay
				// 1, and the popup stays open.
				run.Run("click ObjectiveMenu/Objectives/Objective2/Skip", "click Yes");
				var screen = run.Host.Run("show");
				Assert.Contains("gems: 1", screen);
				Assert.Contains("Objective1=0", run.Host.Run("prefs"));
				Assert.Contains("UI Root/PopUpSkip/Yes", screen);
			}
		}
	}
}
