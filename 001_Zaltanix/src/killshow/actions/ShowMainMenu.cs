/*
 * A PlayMaker action that shows the main menu, closing all popups first if closePopups is set.
 */
using HutongGames.PlayMaker;
using zaltanix.ui;

namespace zaltanix.killshow.actions
{
    [ActionCategoryAttribute("Tutorial")]
    public class ShowMainMenu : FsmStateAction
    {
        public FsmBool closePopups;

        /// <summary>
        /// Finish is called only inside the menu callback, so the state stays active until MainMenu
        /// has been delivered and shown.
        /// </summary>
        public override void OnEnter()
        {
            var tutorialController = this.Owner.GetComponent<KillshowTutorialController>();
            tutorialController.menuProvider.GetMenu<MainMenu>("MainMenu", (MainMenu menu) =>
            {
                if (closePopups.Value)
                {
                    tutorialController.menuController.CloseAll();
                }

                tutorialController.menuController.ShowMainMenu(menu, true);

                Finish();
            });
        }
    }
}
