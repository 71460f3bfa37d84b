/*
 * Sets the box move location on entering the state, then checks each frame until the supply-drop
 * system's model holds no supply drops. At that point the move target is ended, input is stopped
 * and Acomplished is sent; Finish is never called.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class SetSupplyDropPosition : FsmStateAction {

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = Owner.GetComponent<KillshowTutorialController>();

			tutoController.ingameController.SetBoxMoveLocation();
		}

        public override void OnUpdate() {
			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			if (tutoController.supplyDropSystem.model.supplyDrops.Count <= 0) {
				
				tutoController.ingameController.EndMoveLocation();
				tutoController.ingameController.StopInput();
				this.Fsm.Event("Acomplished");
			}
        }

		
	}
}
