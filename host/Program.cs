using System;
using System.Globalization;

namespace Host
{
	/// <summary>
	/// dotnet run --project host -- [--data DIR] [--seed N] [--leaderboard URL], then one command a
	/// line on standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "data", leaderboard = null;
			int seed = 0;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--data": data = args[i + 1]; break;
					case "--seed": seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
					case "--leaderboard": leaderboard = args[i + 1]; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			var host = new GameHost(data, seed, leaderboard);
			string line;
			while (!host.Ended && (line = Console.ReadLine()) != null)
			{
				var output = host.Run(line);
				if (output.Length > 0) Console.WriteLine(output);
			}
			if (!host.Ended) host.Run("quit");
			return 0;
		}
	}
}
