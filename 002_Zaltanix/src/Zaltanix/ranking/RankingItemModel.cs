using Newtonsoft.Json;

namespace zaltanix.ranking
{
    /// <summary>
    /// One player's entry in a ranking.
    /// </summary>
    public class RankingItemModel
    {
        public string id_user;
        public string nick;
        public int ranking_score;

        [JsonIgnore]
        public string Id => id_user;
    }
}
