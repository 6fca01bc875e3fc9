using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts the host on a new data folder and keeps what the game writes to the console.</summary>
	public sealed class HostRun : IDisposable
	{
		public readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		readonly StringWriter console = new StringWriter();
		readonly TextWriter original = Console.Out;
		public GameHost Host;

		/// <summary>The tips of the tutorial, saved as seen, so that a run is not stopped by them.</summary>
		public const string TipsSeen = "int\tFirstShoot\t1\nint\tShopIntro\t1\nint\tMenuButton\t1\nint\tItemCategory\t1\nint\tConsumable\t1\n"
			+ "int\tSlamUse\t1\nint\tSlamFill\t1\nint\tSlamError\t1\nint\tGoalKeerper\t1\nint\tStriker\t1\nint\tKakeroYuga\t1\n";

		public HostRun(string prefs = null, int seed = 0, string leaderboard = null, bool tips = false)
		{
			Directory.CreateDirectory(Data);
			if (prefs != null || !tips) File.WriteAllText(Path.Combine(Data, "PlayerPrefs.txt"), (tips ? "" : TipsSeen) + prefs);
			Console.SetOut(console);
			// No test reaches outside this machine: with no server given, the leaderboard points at a
			// closed local port.
			Host = new GameHost(Data, seed, leaderboard ?? "http://127.0.0.1:9/");
		}

		public string Log { get { return console.ToString(); } }

		public string Run(params string[] lines)
		{
			string output = "";
			foreach (var line in lines) output += Host.Run(line) + "\n";
			return output;
		}

		/// <summary>The messages heard from now on, in the order the game broadcasts them.</summary>
		public static System.Collections.Generic.List<string> Listen(params string[] messages)
		{
			var heard = new System.Collections.Generic.List<string>();
			foreach (var message in messages) Messenger.AddListener(message, () => heard.Add(message));
			return heard;
		}

		/// <summary>Runs tenths of a second until `show` holds the text; the screen then.</summary>
		public string WaitFor(string text, float seconds = 60)
		{
			for (int i = 0; i < seconds * 10; i++)
			{
				var screen = Host.Run("show");
				if (screen.Contains(text)) return screen;
				Host.Run("wait 0.1");
			}
			throw new Xunit.Sdk.XunitException("no \"" + text + "\" in " + seconds + " s:\n" + Host.Run("show"));
		}

		/// <summary>Waits for the keeper's resistance and taps through it.</summary>
		public void TapPastTheKeeper()
		{
			WaitFor("keeper: Resistance");
			for (int i = 0; i < 25; i++) Host.Run("tap");
		}

		/// <summary>A start of the game again on the same data folder.</summary>
		public void Restart(int seed = 0) { Host.Run("quit"); Host = new GameHost(Data, seed, "http://127.0.0.1:9/"); }

		public void Dispose()
		{
			Console.SetOut(original);
			try { Directory.Delete(Data, true); } catch (IOException) { }
		}
	}
}
