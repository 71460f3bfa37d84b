using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.ranking
{
    /// <summary>
    /// A ranking as the server sends it: the local player's position and score, and the entries.
    /// </summary>
    [JsonObject]
    public class RankingModel : IRankingModel
    {
        public int position;
        public int score;
        public List<RankingItemModel> ranking = new List<RankingItemModel>();

        public int GetRankingCount()
        {
            return ranking.Count;
        }

        public RankingItemModel GetRankingItem(int index)
        {
            return ranking[index];
        }

        public IEnumerator<RankingItemModel> GetEnumerator()
        {
            return ranking.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
