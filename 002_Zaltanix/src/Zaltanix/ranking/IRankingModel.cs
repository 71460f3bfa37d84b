using System.Collections.Generic;

namespace zaltanix.ranking
{
    /// <summary>
    /// One ranking: its entries from the first place down.
    /// </summary>
    public interface IRankingModel : IEnumerable<RankingItemModel>
    {
        int GetRankingCount();
        RankingItemModel GetRankingItem(int index);
    }
}
