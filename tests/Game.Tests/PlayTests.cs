using System.Collections.Generic;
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
				var perfect = new List<string>();
				Messenger.AddListener("PerfectLaunch", () => perfect.Add("PerfectLaunch"));
				Messenger.AddListener("PerfectLaunchFailed", () => perfect.Add("PerfectLaunchFailed"));
				run.Run("wait 1", "click Play", "wait 1");
				var screen = run.Host.Run("show");
				Assert.Contains("state: Launch", screen);
				Assert.Contains("ball: Idle", screen);
				Assert.Contains("UI Root/LaunchBar/Gauge", screen);
				Assert.DoesNotContain("UI Root/HUD/", screen);
				Assert.Contains("jumpToShop=True", run.Host.Run("prefs"));
				Assert.Equal("ShopMusic", Camera.main.GetComponent<AudioSource>().clip.name);
				Assert.True(GameHost.Find("UIBackground").activeSelf);

				run.Run("tap", "wait 1");
				screen = run.Host.Run("show");
				Assert.Contains("state: Play", screen);
				Assert.Contains("ball: Rise", screen);
				Assert.Contains("UI Root/HUD/Distance", screen);
				Assert.Equal(new[] { "PerfectLaunchFailed" }, perfect);
				Assert.True(MainGameController.Instance.Player.CurrentRunDistanceTravelled > 0);
			}
		}
	}
}
