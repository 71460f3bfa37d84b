/*
 * Waits, with no time limit, until the CollectionMenu delivered by the menu provider is visible
 * and reports its arsenal ready for the tutorial, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
    public class WaitArsenalCollection : FsmStateAction {

        private CollectionMenu collectionMenu;

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();
            tutoController.menuProvider.GetMenu<CollectionMenu>("CollectionMenu", (menu) => {

                collectionMenu = menu;
            });
		}

        public override void OnUpdate() {
			// collectionMenu stays null until the GetMenu callback fires, and until then each
			// update just waits.
			if (collectionMenu != null && collectionMenu.isVisible && collectionMenu.isArsenalForTutoReady) {
                Finish();
            }
        }
	}
}
