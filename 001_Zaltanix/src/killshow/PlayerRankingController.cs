/*
 * JSON ranking model for players, holding the current position and score plus a list of items that
 * add a level to the base ranking item, exposed by index through the ranking interface.
 */
using System.Collections.Generic;
using zaltanix.ranking;
using Newtonsoft.Json;
using Zenject;

namespace zaltanix.killshow {
    public class PlayerRankingController : RankingController<PlayerRankingModel> {

    }

    public class PlayerRankingItemModel : RankingItemModel {
        public int level;
    }

    [JsonObject]
    public class PlayerRankingModel : IRankingModel {
        public int position {
            get; set;
        }

        public int score {
            get; set;
        }

        public List<PlayerRankingItemModel> ranking;

        /// <summary>
        /// ranking is null until set by deserialization or code, and these accessors throw in that
        /// case; indexes outside the list throw as well.
        /// </summary>
        public int GetRankingCount() {
            return this.ranking.Count;
        }

        public RankingItemModel GetRankingItem(int index) {
            return this.ranking[index];
        }

        public PlayerRankingItemModel GetPlayerRankingItem(int index) {
            return this.ranking[index];
        }

        public System.Collections.Generic.IEnumerator<RankingItemModel> GetEnumerator() {
            return null;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
