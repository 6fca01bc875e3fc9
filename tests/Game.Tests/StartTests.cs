/*
 * Boots the game through HostRun with optional stored prefs, drives it with text commands and
 * checks the starting scene, the default prefs written on first start and the objective packs
 * built from the objList on MainGameController. Each test owns its HostRun in a using block, so
 * the run is disposed when the test ends.
 */
using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void NewPlayerStartsAtTheSideChoiceWithDefaultKeys()
		{
			using (var run = new HostRun())
			{
				var screen = run.Run("wait 1", "show");
				Assert.Contains("scene: 1", screen);
				Assert.Contains("state: Play", screen);
				// The prefs text is split into lines so each Assert.Contains below matches a whole
				// key=value entry rather than a substring.
				var prefs = run.Host.Run("prefs").Split('\n');
				Assert.Contains("CL=1", prefs);
				Assert.Contains("GV=2", prefs);
				Assert.Contains("CHM=0", prefs);
				Assert.Contains("ObjectivePackNumber=0", prefs);
				// Six packs of three objectives each means the list held 18 objectives when
				// packed.
				Assert.Equal(6, ObjectiveManager.Instance.objectivesPacks.Count);
				Assert.All(ObjectiveManager.Instance.objectivesPacks, p => Assert.Equal(3, p.objectives.Length));
				// The inspector rewards are copied onto the rebuilt packs.
				Assert.Equal(200, ObjectiveManager.Instance.objectivesPacks[1].Gold);
			}
		}

		[Theory]
		[InlineData(0, 2)]
		[InlineData(1, 3)]
		public void StoredSideGoesToItsMainMenu(int side, int scene)
		{
			// The seed is a tab-separated type, key, value line; GV 0 is expected to open scene 2
			// and GV 1 scene 3.
			using (var run = new HostRun("int\tGV\t" + side + "\n"))
				Assert.Contains("scene: " + scene, run.Run("wait 1", "show"));
		}

		[Fact]
		public void LeftoverObjectivesAreDroppedWithAnError()
		{
			using (var run = new HostRun())
			{
				var list = GameHost.Find("MainGameController").GetComponent<objList>();
				// Keeping only 7 objectives leaves a remainder: 7 / 3 gives 2 whole packs and 1
				// leftover, which is dropped with the logged error.
				list.objectives.RemoveRange(7, list.objectives.Count - 7);
				run.Run("wait 1");
				Assert.Contains("objectives can not be divided by three", run.Log);
				Assert.Equal(2, ObjectiveManager.Instance.objectivesPacks.Count);
			}
		}
	}
}
