/*
 * Hides the top and side widget bars and shows the battle loading menu as the main menu when the
 * battle in-animation starts.
 */
namespace zaltanix.killshow
{
using UnityEngine;
using Zenject;


    public class BattleLoadingScreen : zaltanix.corebase.LoadingScreen
{
    [Inject]
    private zaltanix.ui.MenuProvider _menuProvider;
    [Inject]
	private zaltanix.ui.MenuController _menuController;


    public void OnBattleInAnimationStart()
    {
        _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar").Hide();
        _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar").Hide();
        // Stored in the inherited loadingMenu field.
        loadingMenu = _menuProvider.GetMenuNow<BattleLoadingMenu>("BattleLoadingMenu");
        _menuController.ShowMainMenu(loadingMenu, true);
    }
}
}
