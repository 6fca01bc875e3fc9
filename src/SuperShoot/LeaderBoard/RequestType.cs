namespace SuperShoot.LeaderBoard
{
    /// <summary>
    /// The kinds of request LeaderBoardWrapper posts; GetData reads each reply by its kind.
    /// </summary>
    public enum RequestType
    {
        GetCurrentRank,
        GetGamersRatio,
        GetLeagueStats,
        SubmitDistance,
        SubmitMemberLevel,
        SubmitMemberProfile
    }
}
