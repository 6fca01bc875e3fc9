// Stand-in for the game's leaderboard server (not here): it answers the form POSTs that
// LeaderBoardWrapper sends, from what it was sent. Members, levels and distances are kept in
// memory; ranks, league tables and the red/blue ratio are computed from them and written as the
// JSON that LeaderBoardWrapper reads. The request signature is not checked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace LeaderboardServer
{
	public sealed class Server : IDisposable
	{
		sealed class Member
		{
			public long id;
			public string name, gameKey;
			public int level;
			public long distance;
		}

		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<long, Member> members = new Dictionary<long, Member>();

		public Server(int port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			listener.BeginGetContext(Serve, null);
		}

		public void Dispose() { listener.Close(); }

		/// <summary>Five leagues by level: 1 to 6 the first, 7 to 12 the second, and so on.</summary>
		static int League(Member m) { return Math.Min(5, 1 + Math.Max(0, m.level - 1) / 6); }

		IEnumerable<Member> Table(int league)
		{
			return members.Values.Where(m => League(m) == league).OrderByDescending(m => m.distance).ThenBy(m => m.id);
		}

		Dictionary<string, object> Entity(Member m)
		{
			int league = League(m);
			return new Dictionary<string, object>
			{
				["memberName"] = m.name, ["leagueId"] = league, ["index"] = Table(league).ToList().IndexOf(m) + 1,
				["distance"] = m.distance, ["gameKey"] = m.gameKey,
			};
		}

		object Answer(string request, Func<string, string> field)
		{
			long.TryParse(field("memberId"), out long id);
			members.TryGetValue(id, out Member member);
			switch (request)
			{
				case "GetServerTime":
					return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
				case "SubmitMemberProfile":
					member = new Member { id = members.Count + 1, name = field("memberName"), gameKey = field("gameKey"), level = int.Parse(field("level")) };
					members[member.id] = member;
					return new Dictionary<string, object> { ["memberId"] = member.id };
				case "SubmitMemberLevel":
					if (member != null) member.level = int.Parse(field("level"));
					return member != null;
				case "SubmitDistance":
					if (member != null) member.distance = Math.Max(member.distance, long.Parse(field("distance")));
					return member != null;
				case "GetCurrentRank":
					return member == null ? new Dictionary<string, object>() : Entity(member);
				case "GetLeagueStats":
					return Table(int.Parse(field("leagueId"))).Take(100).Select(Entity).ToList();
				case "GetGamersRatio":
					// The members of each side among the hundred longest distances.
					return members.Values.OrderByDescending(m => m.distance).Take(100).GroupBy(m => m.gameKey)
						.Select(g => new Dictionary<string, object> { ["gameKey"] = g.Key, ["topGamers"] = g.Count() }).ToList();
				default:
					return null;
			}
		}

		void Serve(IAsyncResult result)
		{
			HttpListenerContext context;
			try { context = listener.EndGetContext(result); }
			catch (Exception) { return; }
			listener.BeginGetContext(Serve, null);

			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			var form = HttpUtility.ParseQueryString(body);
			string request = context.Request.Url.Segments.Last().Trim('/');
			object answer;
			lock (members) answer = Answer(request, name => form[name]);
			Console.WriteLine(request + " " + body);

			context.Response.StatusCode = answer == null ? 404 : 200;
			byte[] reply = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(reply, 0, reply.Length);
			context.Response.Close();
		}
	}
}
