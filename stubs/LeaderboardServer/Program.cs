// Starts the leaderboard server stand-in: dotnet run --project stubs/LeaderboardServer -- PORT
using System;
using System.Threading;

namespace LeaderboardServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			using (new Server(port))
			{
				Console.WriteLine("leaderboard server on http://127.0.0.1:" + port + "/");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
