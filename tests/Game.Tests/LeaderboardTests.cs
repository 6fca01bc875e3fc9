/*
 * Drives the shop's leaderboard panel through HostRun, either against a LeaderboardServer.Server
 * bound to a loopback port found free just before, or against that port with nothing listening.
 * Each test builds its own HostRun, so prefs and data folders never carry over. The registration
 * test opens the panel as a second player while the same server still holds the first player's
 * row. Scores are read from the show dump, prefs from the prefs dump, and quiet failure is checked
 * as no "Exception" in the captured console.
 */
using System.Net;
using System.Net.Sockets;
using LeaderboardServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The leaderboard panel in the shop, against the server stand-in on a free loopback port.</summary>
	public class LeaderboardTests
	{
		/// <summary>
		/// Binding to port 0 makes the OS assign a port, which is read back and released, so a
		/// Server can take it or, left unused, it has no listener.
		/// </summary>
		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>A player in the shop with a name, a side and a best distance.</summary>
		static HostRun Player(string url, string name, int side, float best)
		{
			// Prefs lines are type, key and value joined by tabs: side goes in GV, the name in
			// PlayerName and the best distance in BD, and jumpToShop makes the Play below open the
			// shop.
			var run = new HostRun("int\tGV\t" + side + "\nint\tjumpToShop\t1\nstring\tPlayerName\t" + name + "\nfloat\tBD\t" + best + "\n", 0, url);
			run.Run("wait 1", "click Play", "wait 1");
			return run;
		}

		[Fact]
		public void PlayersRegisterAndSeeTheLeagueTableAndTheSidesRatio()
		{
			int port = FreePort();
			string url = "http://127.0.0.1:" + port + "/";
			using (new Server(port))
			{
				using (var red = Player(url, "Ali", 0, 6000))
				{
					// Opening the panel registers this first player, so the prefs gain
					// registered=True and the id MID=1.
					red.Run("click MenuleaderBoard", "wait 1");
					var prefs = red.Host.Run("prefs");
					Assert.Contains("registered=True", prefs);
					Assert.Contains("MID=1", prefs);
				}
				using (var blue = Player(url, "Sara", 1, 9000))
				{
					blue.Run("click MenuleaderBoard", "wait 1");
					var screen = blue.Host.Run("show");
					Assert.Contains("Items/RankItem(Clone)/Labels/Name: Sara", screen);
					// The shown score is the stored best distance divided by 60: BD 9000 gives 150
					// and 6000 gives 100; the trailing newline keeps 150 from matching a longer
					// number.
					Assert.Contains("Items/RankItem(Clone)/Labels/Score: 150\n", screen);
					Assert.Contains("Items/RankItem(Clone)/Labels/Name: Ali", screen);
					Assert.Contains("Items/RankItem(Clone)/Labels/Score: 100\n", screen);
					// One player on each side makes the ratio bar read 50 and 50.
					Assert.Contains("ShareRatioBar/LabelTopRed: 50", screen);
					Assert.Contains("ShareRatioBar/LabelTopBlue: 50", screen);
				}
			}
		}

		[Fact]
		public void ABetterBestDistanceAtTheEndOfARunIsSubmitted()
		{
			int port = FreePort();
			string url = "http://127.0.0.1:" + port + "/";
			using (new Server(port))
			using (var run = new HostRun("int\tGV\t0\nstring\tPlayerName\tAli\n", 0, url))
			{
				// The single tap shoots, WaitFor lets the run reach its end results, and the next
				// Play opens the shop where the panel is clicked.
				run.Run("wait 1", "click Play", "wait 1", "tap");
				run.WaitFor("state: EndResults");
				run.Run("wait 1", "click Play", "wait 1", "click MenuleaderBoard", "wait 1");
				// The panel must list this run's floored AdjustedBestDistance, so the end of the
				// run sent it and the panel read it back.
				int best = Mathf.FloorToInt(MainGameController.Instance.Player.AdjustedBestDistance);
				Assert.True(best > 0);
				Assert.Contains("Items/RankItem(Clone)/Labels/Score: " + best + "\n", run.Host.Run("show"));
			}
		}

		[Fact]
		public void WithNoServerThePanelOpensAndTheGameGoesOn()
		{
			// No Server is started, so every request to this port fails.
			using (var run = Player("http://127.0.0.1:" + FreePort() + "/", "Ali", 0, 6000))
			{
				run.Run("click MenuleaderBoard", "wait 1");
				var screen = run.Host.Run("show");
				Assert.Contains("state: Shop", screen);
				Assert.Contains("UI Root/LeaderBoardPanel/ParentLeaderBoard/Sidebar/League1", screen);
				// Without the server's time the device's clock dates the registration, which fails
				// quietly and is tried again on the next opening.
				Assert.NotEqual(default(System.DateTime), Object.FindObjectOfType<SuperShoot.LeaderBoard.LeaderBoardWrapper>().ServerTime);
				// Besides no exception in the log, no registered key is saved, and the shop's
				// PlayButton still leads to the launch.
				Assert.DoesNotContain("Exception", run.Log);
				Assert.DoesNotContain("registered", run.Host.Run("prefs"));
				run.Run("click PlayButton", "wait 1");
				Assert.Contains("state: Launch", run.Host.Run("show"));
			}
			// A registered player's rank request fails quietly too.
			using (var run = new HostRun("int\tGV\t0\nint\tjumpToShop\t1\nstring\tregistered\tTrue\n", 0, "http://127.0.0.1:" + FreePort() + "/"))
			{
				// Here registered is already True, so opening the panel takes the rank path rather
				// than registration.
				run.Run("wait 1", "click Play", "wait 1", "click MenuleaderBoard", "wait 1");
				Assert.DoesNotContain("Exception", run.Log);
			}
		}
	}
}
