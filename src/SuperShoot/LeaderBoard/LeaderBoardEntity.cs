/*
 * Plain record filled from server JSON by the wrapper's DictionaryToObject, which matches property
 * names case-insensitively. IsRed and IsBlue compare gameKey with the wrapper's two game-key
 * constants.
 */
namespace SuperShoot.LeaderBoard
{
    public class LeaderBoardEntity
    {
        public LeaderBoardEntity()
        {
        }
        public string memberName { get; set; }
        public string leagueName { get; set; }
        public int index { get; set; }
        public int level { get; set; }
        public decimal distance { get; set;}
        public string gameName { get; set; }
        public string gameKey {get;set;}
        public int topGamers { get; set; }

        public bool IsRed { get { return gameKey == LeaderBoardWrapper.SUPER_SHOOT_PERSPOLIS; } }
        public bool IsBlue { get { return gameKey == LeaderBoardWrapper.SUPER_SHOOT_ESTEGHLAL; } }

        public int leagueId {get;set;}
    }
}
