/*
 * Client for a leaderboard HTTP service. Each public API method builds a WWWForm, stores the
 * member id or IMEI-and-key used for signing, and starts the GetData coroutine. GetData first
 * fetches the server time and stamps the form with it and an MD5 sign. It then posts to the
 * endpoint and turns the JSON reply into public fields before raising the matching event. Callers
 * subscribe to an event and read CurrentRank, LeagueStats, the top-member counts, MemberID or
 * SubmitDone when it fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using MiniJSON;
using UnityEngine;

namespace SuperShoot.LeaderBoard
{
    public class LeaderBoardWrapper : MonoBehaviour
    {
        private const int SERVER_TIMEOUT = 30;
        #region StartUp
        // for porpolis
        internal const string SUPER_SHOOT_PERSPOLIS = "<perspolis-game-key>";
        // for estgelal
        internal const string SUPER_SHOOT_ESTEGHLAL = "<esteghlal-game-key>";
        /// <summary>
        /// Set to Time.time each time GetData sends its server-time request.
        /// </summary>
        private float _lastRequestTime;
        /// <summary>
        /// True only while GetData waits for the server-time reply.
        /// </summary>
        private bool _updatingTime;
        public DateTime ServerTime;

        public string ServerURL = "http://scores.example/leaderboardwrapper/";

        public LeaderBoardWrapper()
        {

        }

        public event Action TimeUpdated;
        public event Action SubmitComplete;
        public event Action LeagueStatsUpdated;
        public event Action RatioRetrieved;
        public event Action HighScoreSubmitDone;
        public event Action RankRecieved;
        public LeaderBoardEntity CurrentRank;
        public List<LeaderBoardEntity> LeagueStats;
        public int TopRedMembersCount;
        public int TopBlueMembersCount;
        public void Awake()
        {
            if (!_initialized)
            {
                Initialize();
            }
        }
        private void Initialize()
        {
            ServerURL = !ServerURL.EndsWith("/") ? ServerURL + "/" : ServerURL;
        }
        #endregion
        #region API Methods
        /// <summary>
        /// The reply replaces LeagueStats as a whole; PageNo is sent as given.
        /// </summary>
        public void GetLeagueStats(long memberId, short leagueId, int PageNo)
        {

            WWWForm form = new WWWForm();
            form.AddField("leagueId", leagueId.ToString());
            form.AddField("memberId", memberId.ToString());
            form.AddField("PageNo", PageNo.ToString());
            _tempMemberID = memberId;
            StartCoroutine(GetData(RequestType.GetLeagueStats, form, GetURLFor("GetLeagueStats")));
        }
        public void GetGamersRatio(long memberId, short leagueId)
        {
            WWWForm form = new WWWForm();
            form.AddField("leagueId", "1");
            // all of the leagues id is 1 hard code used
            form.AddField("memberId", memberId.ToString());
            _tempMemberID = memberId;
            StartCoroutine(GetData(RequestType.GetGamersRatio, form, GetURLFor("GetGamersRatio")));
        }
        /// <summary>
        /// Shared by every member-id call and read by GetData only after the time reply arrives, so
        /// the sign uses the id of the most recent call made by then.
        /// </summary>
        long _tempMemberID;
        public void GetCurrentRank(long memberId)
        {
            WWWForm form = new WWWForm();
            form.AddField("memberId", memberId.ToString());
            _tempMemberID = memberId;

            StartCoroutine(GetData(RequestType.GetCurrentRank, form, GetURLFor("GetCurrentRank")));

        }
        public void SubmitDistance(long memberId, int distance)
        {

            WWWForm form = new WWWForm();
            form.AddField("memberId", memberId.ToString());
            form.AddField("distance", distance.ToString());
            _tempMemberID = memberId;
            StartCoroutine(GetData(RequestType.SubmitDistance, form, GetURLFor("SubmitDistance")));
        }
        public void SubmitMemberLevel(long memberId, int level)
        {
            WWWForm form = new WWWForm();
            form.AddField("memberId", memberId.ToString());
            form.AddField("level", level.ToString());
            _tempMemberID = memberId;
            StartCoroutine(GetData(RequestType.SubmitMemberLevel, form, GetURLFor("SubmitMemberLevel")));
        }
        /// <summary>
        /// IMEI and game key joined by §, signed in place of a member id for profile submission
        /// (useMemberID false).
        /// </summary>
        string _tempIMEIandKey;
        public void SubmitMemberProfile(string memberName, int level, string IMEI, string GameKey)
        {
            WWWForm form = new WWWForm();
            form.AddField("gameKey", GameKey);
            form.AddField("memberName", memberName);
            form.AddField("level", level.ToString());
            form.AddField("IMEI", IMEI);
            _tempIMEIandKey = IMEI + "§" + GameKey;

            StartCoroutine(GetData(RequestType.SubmitMemberProfile, form, GetURLFor("SubmitMemberProfile"), false));
        }

        /// <summary>
        /// True only when the profile reply is a JSON object whose memberId parses as Int64; that
        /// value is then stored in MemberID.
        /// </summary>
        public bool SubmitDone;
        #endregion
        #region Http Connectivity

        /// <summary>
        /// Runs two requests in order: server time first, then the real call. The date and sign
        /// fields can only be added after the time reply, since both depend on ServerTime.
        /// </summary>
        private IEnumerator GetData(RequestType RequestKind, WWWForm form, string url, bool useMemberID = true)
        {
            _updatingTime = true;
            WWWForm timeform = new WWWForm();
            timeform.AddField("dummy", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var timeResult = new WWW(GetURLFor("GetServerTime"), timeform);
            _lastRequestTime = Time.time;
            yield return timeResult;
            // Without a readable server time the device's clock dates the request.
            if (!DateTime.TryParse(Convert.ToString(Json.Deserialize(timeResult.text)), out ServerTime)) ServerTime = DateTime.Now;
            // Raised on every call, including when ServerTime fell back to the device clock.
            if (TimeUpdated != null) TimeUpdated();
            _updatingTime = false;
            // Date and sign share the same yyyyMMddHHmmss string of ServerTime.
            form.AddField("date", ServerTime.ToString("yyyyMMddHHmmss"));
            if (useMemberID)
            {
                // Example input to GetSign for member 42: "42§" followed by the 14-digit
                // timestamp.
                form.AddField("sign", GetSign(_tempMemberID + "§" + ServerTime.ToString("yyyyMMddHHmmss")));
            }
            else
            {
                form.AddField("sign", GetSign(_tempIMEIandKey + "§" + ServerTime.ToString("yyyyMMddHHmmss")));
            }
            var result = new WWW(url, form);
            yield return result;
            switch (RequestKind)
            {
                case RequestType.GetCurrentRank:
                    // This endpoint must return a JSON object; any other reply leaves ObjRank
                    // null.
                    Dictionary<string, object> ObjRank = Json.Deserialize(result.text) as Dictionary<string, object>;
                    // A failed request leaves the rank as it was and tells no one.
                    if (ObjRank == null) break;
                    CurrentRank = DictionaryToObject<LeaderBoardEntity>(ObjRank);
                    if (RankRecieved != null)
                        RankRecieved();
                    break;
                case RequestType.GetLeagueStats:
                    List<object> ObjStats = Json.Deserialize(result.text) as List<object>;
                    // An empty or non-list reply sets LeagueStats to null, and LeagueStatsUpdated
                    // still fires.
                    LeagueStats = GetLeaderBordList(ObjStats);
                    if (LeagueStatsUpdated != null)
                        LeagueStatsUpdated();
                    break;
                case RequestType.GetGamersRatio:
                    List<object> objRatio = Json.Deserialize(result.text) as List<object>;
                    List<LeaderBoardEntity> ratios = GetLeaderBordList(objRatio);

                    // A null list skips the loop, so both counts keep their previous values. Any
                    // entry whose gameKey is not the Esteghlal key counts as red.
                    foreach (var ratio in ratios ?? new List<LeaderBoardEntity>())
                    {
                        if (ratio.gameKey == SUPER_SHOOT_ESTEGHLAL)
                        {
                            TopBlueMembersCount = ratio.topGamers;
                        }
                        else
                        {
                            TopRedMembersCount = ratio.topGamers;
                        }
                    }

                    if (RatioRetrieved != null)
                    {
                        RatioRetrieved();
                    }
                    break;


                case RequestType.SubmitDistance:
                    // Fires without reading the reply body.
                    if (HighScoreSubmitDone != null)
                        HighScoreSubmitDone();
                    break;
                case RequestType.SubmitMemberLevel:
                    // The reply is not read and no event is raised.
                    break;

                case RequestType.SubmitMemberProfile:
                    var dict = Json.Deserialize(result.text) as Dictionary<string, object>;
                    SubmitDone = dict != null && dict.ContainsKey("memberId") && Int64.TryParse(dict["memberId"].ToString(), out MemberID);
                    if (SubmitComplete != null)
                        SubmitComplete();
                    break;


            }

        }
        #endregion
        #region HelperMethods
        /// <summary>
        /// Appends a fixed suffix, encodes as UTF-8, hashes with MD5 and returns the 16-byte hash
        /// as 32 lowercase hex characters.
        /// </summary>
        private string GetSign(string item)
        {
            MD5 md5 = MD5.Create();
            var sign = item + "<sign-salt>";
            byte[] bytes = encoding.GetBytes(sign);
            md5.ComputeHash(bytes);
            return ByteToString(md5.Hash).ToLower();

        }
        string ByteToString(byte[] buff)
        {
            string sbinary = string.Empty;

            for (int i = 0; i < buff.Length; i++)
            {
                // Two uppercase hex digits per byte, e.g. {0x0A, 0xFF} gives "0AFF"; GetSign
                // lowers the result.
                sbinary += buff[i].ToString("X2"); // hex format
            }
            return (sbinary);
        }
        List<LeaderBoardEntity> GetLeaderBordList(List<object> Items)
        {
            // Returns null rather than an empty list when Items is null or empty.
            List<LeaderBoardEntity> result = null;
            if (Items != null && Items.Count > 0)
            {
                result = new List<LeaderBoardEntity>();
                for (int i = 0; i < Items.Count; i++)
                    result.Add(DictionaryToObject<LeaderBoardEntity>(Items[i] as Dictionary<string, object>));
            }
            return result;
        }


        public long MemberID;
        private bool _initialized;

        /// <summary>
        /// Sets each public property of a new T from the first dictionary key equal to its name
        /// ignoring case. Keys with no matching property are ignored, and properties with no key
        /// keep their defaults.
        /// </summary>
        private T DictionaryToObject<T>(IDictionary<string, object> dict) where T : new()
        {
            var obj = new T();
            var properties = obj.GetType().GetProperties();
            foreach (var property in properties)
            {
                if (!dict.Any(x => x.Key.Equals(property.Name, StringComparison.OrdinalIgnoreCase)))
                    continue;
                var item = dict.First(x => x.Key.Equals(property.Name, StringComparison.OrdinalIgnoreCase));
                Type tProperty = obj.GetType().GetProperty(property.Name).PropertyType;
                Type TNull = Nullable.GetUnderlyingType(tProperty);
                // Nullable properties are converted to their underlying type, so
                // Convert.ChangeType gets a concrete target.
                Type t = TNull == null ? tProperty : TNull;

                // Example: a JSON number 12.5 read as double becomes decimal 12.5 for distance,
                // and 7 becomes int 7 for level.
                object safeValue = Convert.ChangeType(item.Value, t);
                obj.GetType().GetProperty(property.Name).SetValue(obj, safeValue, null);
            }
            return obj;
        }
        private string GetURLFor(string subURL)
        {
            return ServerURL + subURL;
        }
        /// <summary>
        /// UTF-8 makes the § separator used in sign inputs two bytes long.
        /// </summary>
        static System.Text.Encoding encoding = System.Text.Encoding.UTF8;

        /// <summary>
        /// Builds two entries whose topGamers sum to 100: blue takes Random.Range(1, 100), which is
        /// 1 to 99, and red takes the rest.
        /// </summary>
        private static List<LeaderBoardEntity> MockRatioData()
        {
            List<LeaderBoardEntity> result = new List<LeaderBoardEntity>();

            LeaderBoardEntity blueGamer = new LeaderBoardEntity();
            blueGamer.gameKey = SUPER_SHOOT_ESTEGHLAL;
            blueGamer.topGamers = UnityEngine.Random.Range(1, 100);

            LeaderBoardEntity redGamer = new LeaderBoardEntity();
            redGamer.gameKey = SUPER_SHOOT_PERSPOLIS;
            redGamer.topGamers = 100 - blueGamer.topGamers;
            result.Add(redGamer);
            result.Add(blueGamer);
            return result;
        }
        #endregion

    }
}
