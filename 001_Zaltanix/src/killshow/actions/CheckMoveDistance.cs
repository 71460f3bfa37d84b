/*
 * One-shot check on entering the state: when the ingame controller's CheckDistance returns false,
 * the move target is ended and Acomplished is sent; otherwise NotAcomplished is sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class CheckMoveDistance : FsmStateAction {

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			if (!tutoController.ingameController.CheckDistance()) {
				
				tutoController.ingameController.EndMoveLocation();
				this.Fsm.Event("Acomplished");
			}
			else {
				this.Fsm.Event("NotAcomplished");
			}
		}
	}
}
