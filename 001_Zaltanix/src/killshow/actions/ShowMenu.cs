/*
 * A PlayMaker action that shows or hides a named menu, either instantly or with its animation.
 */
using HutongGames.PlayMaker;
using zaltanix.ui;

namespace zaltanix.killshow.actions
{
    [ActionCategoryAttribute("Tutorial")]
    public class ShowMenu : FsmStateAction
    {
        public FsmString menuName;
        public FsmBool shouldShow;
        public FsmBool isInstantly;

        /// <summary>
        /// Finish runs right after the request, so the state can move on before the menu callback
        /// has shown or hidden anything.
        /// </summary>
        public override void OnEnter()
        {
            var tutorialController = this.Owner.GetComponent<KillshowTutorialController>();
            tutorialController.menuProvider.GetMenu<KillShowBasicMenu>(menuName.Value, (KillShowBasicMenu menu) =>
            {
                if (shouldShow.Value)
                {
                    if (isInstantly.Value)
                        menu.ShowNow();
                    else
                        menu.Show();
                }
                else
                {
                    if (isInstantly.Value)
                        menu.HideNow();
                    else
                        menu.Hide();
                }
            });
            Finish();
        }
    }
}
