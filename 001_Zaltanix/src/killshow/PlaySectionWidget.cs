/*
 * Fills the play section of the main menu. Show takes the local player's elo to pick an arena,
 * labels it from the "ARENAS" language table and loads its "_large" icon. It then hands the first
 * unfinished season to the countdown widget. Stop halts that countdown separately from Hide, which
 * only deactivates the object. Both click handlers open menus asynchronously through MenuProvider
 * and act inside its callback.
 */
namespace zaltanix.killshow
{
    using Zaltanix.Core.Game.AssetsProviders;
    using Zaltanix.Core.Game.Base.Model.Seasons;
    using Zaltanix.Core.Game.Base.System;
    using zaltanix.corebase.user;
    using zaltanix.ui;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class PlaySectionWidget : MonoBehaviour
    {
        public TextMeshProUGUI seasonLabel;
        public TextMeshProUGUI timeLeftTitle;
        public TextMeshProUGUI timeLeftLabel;
        public Image           seasonIcon;
        public TextMeshProUGUI arenaNameLabel;
        public Image           arenaIcon;
        public SeasonCountdownWidget seasonCountdownWidget;

        [Inject] private MenuProvider          _menuProvider;
        [Inject] private MenuController        _menuController;
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private GameStaticModel       _gameStaticModel;
        [Inject(Id = "localplayer")] private UserModel              _userModel;
        [Inject] private Zaltanix.Core.Game.Base.System.SeasonSystem _seasonSystem;

        public void Show() {
            gameObject.SetActive(true);

            int eloValue = _userModel.elo.Value;

            // The arena depends on the elo band; an arena icon "arena_3" would load the sprite
            // "arena_3_large".
            ArenaStaticModel arenaStaticModel = _gameStaticModel.GetArenaByElo(eloValue);
            
            arenaNameLabel.text = Language.Get(arenaStaticModel.id, "ARENAS");
            arenaIcon.sprite    = _assetProvider.ProvideResourceByName<Sprite>(arenaStaticModel.icon + "_large");

            // The cast requires the season system to return a Season instance.
            Season season = (Season)_seasonSystem.GetFirstNotFinishedSeason();
            seasonCountdownWidget.SetSeason(season);
            seasonCountdownWidget.Show();
        }

        public void Stop()
        {
            seasonCountdownWidget.Stop();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnPlayButtonClick()
        {
            // Inside the callback, the side widget bar is hidden before the play menu is shown as
            // the main menu.
            _menuProvider.GetMenu("PlayMenu", (PlayMenu menu) =>
            {
                SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                sideWidgetBar.Hide();


                _menuController.ShowMainMenu(menu, true);
            });
        }
        
        public void OnSeasonRewardsInfoButtonClick()
        {
            _menuProvider.GetMenu<SeasonRewardsInfoPopup>("SeasonRewardsInfoPopup", (SeasonRewardsInfoPopup menu) => {
                menu.Show();
            });
        }
    }
}
