/*
 * Shows season reward info. Entering fills a clickable arena list and starts a countdown for the
 * first season not yet finished. Clicking an arena marks it selected and writes its reward amounts
 * into the chest widgets. Leaving stops the countdown and clears the selection, and the list is
 * hidden once the exit animation ends.
 */
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.ui;
using TMPro;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    public class SeasonRewardsInfoPopup : PopupMenu
    {
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI timeLeftTitle;
        public TextMeshProUGUI timeLeftLabel;
        public ArenaRewardInfoWidgetsScroller arenaRewardInfoWidgetsScroller;
        public ArenaChestRewardWidget[] arenaChestRewardWidgets;
        public ArenaChestRewardWidget[] guaranteedArenaChestRewardWidgets;
        public SeasonCountdownWidget seasonCountdownWidget;

        [Inject]
        private SeasonSystem _seasonSystem;

        private ArenaRewardInfoWidget _selectedArenaRewardInfoWidget;

        #region View Management

        public void OnInAnimationStart()
        {
            // The click callback is registered before Show, so the scroller has it as soon as it
            // is shown.
            arenaRewardInfoWidgetsScroller.SetClickCallback(OnArenaRewardInfoWidgetClick);
            arenaRewardInfoWidgetsScroller.Show();

            var season = (Season)_seasonSystem.GetFirstNotFinishedSeason();
            seasonCountdownWidget.SetSeason(season);
            seasonCountdownWidget.Show();
        }

        public void OnOutAnimationStart()
        {
            seasonCountdownWidget.Stop();

            // Clearing the selection means the next opening starts with nothing selected. Without
            // it, the deselect in the click handler would act on a widget from the previous
            // opening.
            _selectedArenaRewardInfoWidget = null;
        }

        public void OnOutAnimationFinish()
        {
            arenaRewardInfoWidgetsScroller.Hide();
        }

        #endregion

        /// <summary>
        /// A click on the widget that is already selected does nothing. Otherwise the previous
        /// widget is deselected before the new one is selected, so at most one is marked at a time.
        /// </summary>
        public void OnArenaRewardInfoWidgetClick(ArenaRewardInfoWidget newArenaRewardInfoWidget)
        {
            if (_selectedArenaRewardInfoWidget == newArenaRewardInfoWidget)
            {
                return;
            }

            if (_selectedArenaRewardInfoWidget != null)
            {
                _selectedArenaRewardInfoWidget.Deselect();
            }

            _selectedArenaRewardInfoWidget = newArenaRewardInfoWidget;
            if (_selectedArenaRewardInfoWidget != null)
            {
                _selectedArenaRewardInfoWidget.Select();
            }

            var arena = _selectedArenaRewardInfoWidget.staticModel;

            // Fixed slot order: the regular widgets need at least three entries (gold, gems,
            // tokens), and the guaranteed widgets need at least two (epic tokens, then rare
            // tokens).
            arenaChestRewardWidgets[0].SetQuantityLabel(arena.gold.ToDotSeparated("N0"));
            arenaChestRewardWidgets[1].SetQuantityLabel(arena.gems.ToDotSeparated("N0"));
            arenaChestRewardWidgets[2].SetQuantityLabel(arena.tokens.ToDotSeparated("N0"));

            guaranteedArenaChestRewardWidgets[0].SetQuantityLabel(arena.epic_tokens.ToDotSeparated("N0"));
            guaranteedArenaChestRewardWidgets[1].SetQuantityLabel(arena.rare_tokens.ToDotSeparated("N0"));
        }
    }
}
