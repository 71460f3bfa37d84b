/*
 * Hooks a tutorial callback onto one of three menus chosen by action and turns its boolean result
 * into Acomplished or NotAcomplished. OnEnter fetches the target menu synchronously and registers
 * CallbackResult, and when activeMenuClosed is set it also fetches the named menu through the
 * callback form into _menu. OnUpdate then waits until that menu's visibility matches
 * shouldBeVisible and the target is not in a request, unhooks the callback and finishes. The
 * callback is set back to null on each way out: the result callback, the finishing update and
 * OnExit.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.ui;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class CheckServerPetition : FsmStateAction {

        public CHECK_SERVER_ACTIONS action;

        private KillshowTutorialController tutorialController;

        private BoxInfoPopup boxInfoPopup;
        private CardInfoMenu cardInfoMenu;
		private BoxWidget boxWidget; 

		public FsmBool activeMenuClosed;
		public FsmBool shouldBeVisible;
		public FsmString menuName;
		/// <summary>
		/// _menu stays null until the GetMenu callback delivers it, and OnUpdate does nothing while
		/// it is null.
		/// </summary>
		private BasicMenu _menu;

		public override void OnEnter() {

            tutorialController = this.Owner.GetComponent<KillshowTutorialController>();

			if (activeMenuClosed.Value) {

				tutorialController.menuProvider.GetMenu<BasicMenu>(menuName.Value, (BasicMenu menu) =>{
					_menu = menu;
				});
			}

			switch(action) {

				case CHECK_SERVER_ACTIONS.BOX_INFOPOPUP:
					
					boxInfoPopup = tutorialController.menuProvider.GetMenuNow<BoxInfoPopup>("BoxInfoPopup");
					boxInfoPopup.SetTutorialCallback(CallbackResult);
					break;
				case CHECK_SERVER_ACTIONS.CARD_INFOPOPUP:
					
					cardInfoMenu = tutorialController.menuProvider.GetMenuNow<CardInfoMenu>("CardInfoMenu");
					cardInfoMenu.SetTutorialCallback(CallbackResult);
					break;
				case CHECK_SERVER_ACTIONS.BOX_WIDGET:
					
					// Only the first box widget of the main menu's box inventory is watched.
					boxWidget = tutorialController.menuProvider.GetMenuNow<MainMenu>("MainMenu").boxInventoryWidget.boxWidgets[0];
					boxWidget.SetTutorialCallback(CallbackResult);
					break;
			}
		}

        public override void OnUpdate() {
			// With activeMenuClosed off the action finishes on its first update, so the callback
			// only counts while the state lasts; it is cleared when the state is left.
			if (!activeMenuClosed.Value) {
				Finish();
				return;
			}

			if (_menu != null && _menu.isVisible == shouldBeVisible.Value) {

				switch(action) {

					case CHECK_SERVER_ACTIONS.BOX_INFOPOPUP:
						// While the target reports inRequest, finishing is put off and checked
						// again on the next frame.
						if (boxInfoPopup.inRequest) {
							return;
						}
						boxInfoPopup.SetTutorialCallback(null);
					break;
					case CHECK_SERVER_ACTIONS.CARD_INFOPOPUP:
						if (cardInfoMenu.inRequest) {
							return;
						}
						cardInfoMenu.SetTutorialCallback(null);
					break;
					case CHECK_SERVER_ACTIONS.BOX_WIDGET:
						if (boxWidget.inRequest) {
							return;
						}
						boxWidget.SetTutorialCallback(null);
					break;
				}

				Finish();
			}
            
        }

		public override void OnExit() {
			ClearTutorialCallback();
		}

        /// <summary>
        /// Clearing before sending the event means a second result from the same menu cannot send
        /// another event.
        /// </summary>
        private void CallbackResult(bool _result) {

			ClearTutorialCallback();

			if (_result) {

				Fsm.Event("Acomplished");
			}
			else {
				
				Fsm.Event("NotAcomplished");
			}
		}

		private void ClearTutorialCallback() {
			switch(action) {

				case CHECK_SERVER_ACTIONS.BOX_INFOPOPUP:
					
					boxInfoPopup.SetTutorialCallback(null);
					break;
				case CHECK_SERVER_ACTIONS.CARD_INFOPOPUP:
					
					cardInfoMenu.SetTutorialCallback(null);
					break;
				case CHECK_SERVER_ACTIONS.BOX_WIDGET:
					
					boxWidget.SetTutorialCallback(null);
					break;
			}
		}

	}
}
