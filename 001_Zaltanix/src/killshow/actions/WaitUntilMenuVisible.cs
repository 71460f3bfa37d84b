/*
 * A PlayMaker action that stays active until a named menu's visibility equals shouldBeVisible.
 */
using HutongGames.PlayMaker;

using zaltanix.ui;

namespace zaltanix.killshow.actions
{
    [ActionCategoryAttribute("Tutorial")]
    public class WaitUntilMenuVisible : FsmStateAction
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
        /// Requests the menu asynchronously. OnUpdate has nothing to check until the callback
        /// stores it.
        /// </summary>
        public override void OnEnter()
        {
            tutorialController = this.Owner.GetComponent<KillshowTutorialController>();

            tutorialController.menuProvider.GetMenu<BasicMenu>(menuName.Value, (BasicMenu menu) =>
            {
                _menu = menu;
            });
        }

        /// <summary>
        /// Polls every frame and finishes on the first frame when the visibility matches.
        /// </summary>
        public override void OnUpdate()
        {
            if (_menu != null && _menu.isVisible == shouldBeVisible.Value)
            {
                Finish();
            }
        }

        /// <summary>
        /// Clears the menu so that a later entry waits for a fresh callback instead of reusing the
        /// old menu.
        /// </summary>
        public override void OnExit()
        {
            _menu = null;
        }
    }
}
