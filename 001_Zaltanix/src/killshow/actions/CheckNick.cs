/*
 * Sends Acomplished or NotAcomplished on entering the state, depending on whether the tutorial
 * controller reports a valid nickname.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class CheckNick : FsmStateAction {

		public override void OnEnter() {
            KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			if(tutoController.CheckValidNick()){

				Fsm.Event("Acomplished");
			} else{

                Fsm.Event("NotAcomplished");
			}
		}
	}
}
