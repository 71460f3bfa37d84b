/*
 * Places a move target on entering the state, through SetMoveLocation for CENTER or
 * SetBoxMoveLocation for BOX, then checks CheckDistance every frame. When it returns false, the
 * target is ended, input is stopped and Acomplished is sent. Finish is never called, so the event
 * is what leaves the state.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class SetMovePosition : FsmStateAction {

		public TYPE_MOVE_TARGET moveTarget;

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			switch (moveTarget) {

				case TYPE_MOVE_TARGET.CENTER:
					tutoController.ingameController.SetMoveLocation();
					break;
				case TYPE_MOVE_TARGET.BOX:
					tutoController.ingameController.SetBoxMoveLocation();
					break;
			}
		}

        public override void OnUpdate() {
			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			if (!tutoController.ingameController.CheckDistance()) {
				
				tutoController.ingameController.EndMoveLocation();
				tutoController.ingameController.StopInput();
				this.Fsm.Event("Acomplished");
			}
        }
	}
}
