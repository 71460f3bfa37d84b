/*
 * A PlayMaker action that checks a menu's visibility once, when the state is entered, and sends an
 * event with the result.
 */
using HutongGames.PlayMaker;

using zaltanix.ui;

namespace zaltanix.killshow.actions
{
    [ActionCategoryAttribute("Tutorial")]
    public class IsMenuVisible : FsmStateAction
    {
        public FsmString menuName;
        public FsmBool shouldBeVisible;

        private BasicMenu _menu;

        KillshowTutorialController tutorialController;

        public override void Reset()
        {
            _menu = null;
        }

        /// <summary>
        /// Uses GetMenuNow, so the check happens at once without waiting for the menu to load. A
        /// missing menu counts as hidden, so it sends "Acomplished" exactly when shouldBeVisible is
        /// false. Otherwise, the menu's isVisible must equal shouldBeVisible.
        /// </summary>
        public override void OnEnter()
        {
            tutorialController = this.Owner.GetComponent<KillshowTutorialController>();

            var menu = tutorialController.menuProvider.GetMenuNow<BasicMenu>(menuName.Value);

            bool won = false;

            if (menu != null)
            {
                won = menu.isVisible == shouldBeVisible.Value;
            }
            else
            {
                won = !shouldBeVisible.Value;
            }

            if (won)
            {
                Fsm.Event("Acomplished");
            }
            else
            {
                Fsm.Event("NotAcomplished");
            }
        }
    }
}
