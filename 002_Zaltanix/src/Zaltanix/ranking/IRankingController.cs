namespace zaltanix.ranking
{
    public delegate void OnRefreshRanking();

    /// <summary>
    /// The rankings the server last sent, by ranking id.
    /// </summary>
    public interface IRankingController
    {
        IRankingModel GetRanking(string rankingId);
        bool IsRankingExpired(string rankingId);
        void RefreshRanking(string rankingId, OnRefreshRanking successCallback, OnRefreshRanking errorCallback);
    }
}
