/*
 * Opens the NickPopup and, once the popup's setup callback runs, checks the nickname through the
 * tutorial controller. A valid nick refreshes the TopWidgetBar and sends Acomplished, and an
 * invalid one sends NotAcomplished. Finish is never called, so the state is left only through one
 * of those events.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class ChangeNick : FsmStateAction {

		private KillshowTutorialController tutorialController;

		public override void OnEnter() {
            tutorialController = this.Owner.GetComponent<KillshowTutorialController>();

			tutorialController.menuProvider.GetMenu<NickPopup>("NickPopup", (menu) => {

				menu.Setup(() => {
					CheckNick();
				});
			});
		}

		private void CheckNick(){
			if(tutorialController.CheckValidNick()){

				var tutoController = this.Owner.GetComponent<KillshowTutorialController>();

				tutoController.menuProvider.GetMenu<TopWidgetBar>("TopWidgetBar", (menu) =>{

					menu.RefreshNick();
				});

				this.Fsm.Event("Acomplished");
			} else{

                this.Fsm.Event("NotAcomplished");
			}
		}
	}
}
