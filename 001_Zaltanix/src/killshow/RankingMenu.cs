/*
 * Fills the ranking popup when its entry animation starts. The player's current Elo is mapped to
 * an arena, whose localized name and "_large" icon label the current rank. The stored
 * "HIGHEST_ELO_ACHIEVED" statistic fills the best-rank block the same way, using the "_small"
 * icon. The players list is then given the "default" matchmaking static model and shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game.Warehouses;

namespace zaltanix.killshow
{
    public class RankingMenu : KillShowBasicPopup
    {
        public RankingPlayersScroller rankingPlayersScroller;
        public Image currentEloRankIcon;
        public TextMeshProUGUI currentEloRankLabel;
        public TextMeshProUGUI currentEloLabel;
        public Image bestEloRankIcon;
        public TextMeshProUGUI bestEloRankLabel;
        public TextMeshProUGUI bestEloLabel;

        [Inject]
        private zaltanix.corebase.user.UserController _userController;

        [Inject]
        private StatisticsWarehouse _statisticsWarehouse;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private IAssetProvider _assetProvider;

        /// <summary>
        /// Called as the entry animation begins; every label is rewritten on each call, so nothing
        /// carries over from an earlier opening of the popup.
        /// </summary>
        public void OnInAnimationStart()
        {
            var userModel = _userController.View.Model;
            var matchmaking = _gameStaticModel.GetMatchmaking("default");

            int currentElo = userModel.elo.Value;
            var currentArenaStaticModel = _gameStaticModel.GetArenaByElo(currentElo);
            string arenaName = Language.Get(currentArenaStaticModel.id, "ARENAS");
            currentEloRankLabel.text = arenaName;
            // Icon sprites are looked up by name, as the arena's icon base plus a size suffix, so
            // each arena shown here needs both a "_large" and a "_small" resource.
            currentEloRankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(currentArenaStaticModel.icon + "_large");
            string eloString = currentElo.ToDotSeparated("N0");
            currentEloLabel.text = eloString;

            var highestEloStatistic = _statisticsWarehouse.Find("HIGHEST_ELO_ACHIEVED");
            // With no stored best-Elo statistic, the best block repeats the current rank's name,
            // number and arena icon; for example, a current Elo of 1500 shows 1500 in both blocks.
            if (highestEloStatistic != null)
            {
                int bestElo = highestEloStatistic.Data.int_value;
                var bestArenaStaticModel = _gameStaticModel.GetArenaByElo(bestElo);
                bestEloRankLabel.text = Language.Get(bestArenaStaticModel.id, "ARENAS");
                bestEloRankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(bestArenaStaticModel.icon + "_small");
                bestEloLabel.text = bestElo.ToDotSeparated("N0");
            }
            else 
            {
                bestEloRankLabel.text = arenaName;
                bestEloRankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(currentArenaStaticModel.icon + "_small");
                bestEloLabel.text = eloString;
            }

            // The matchmaking model is handed over before Show, so the scroller has it when it is
            // shown.
            rankingPlayersScroller.SetMatchmakingStaticModel(matchmaking);
            rankingPlayersScroller.Show();
        }

        public void OnInfoButtonClick()
        {
            Debug.LogError("OnInfoButtonClick");
        }
    }    
}
