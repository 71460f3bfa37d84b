/*
 * Checks a loot slot once when its state is entered and reports the answer as Acomplished or
 * NotAcomplished. IS_OPENING asks whether slotIndex is opening without pay, and THERE_ARE_LOOT
 * asks whether that slot has loot. Finish is never called, so the state leaves through the event.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class CheckLootBox : FsmStateAction {

		public int slotIndex;
		public CHECK_LOOT_ACTION action;

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			// Any other action value sends no event and leaves the state where it is.
			switch(action) {

				case CHECK_LOOT_ACTION.IS_OPENING:

					if (tutoController.ingameController.CheckIsOpeningWithoutPay(slotIndex)) {
						Fsm.Event("Acomplished");
					}else {
						Fsm.Event("NotAcomplished");
					}
				break;

				case CHECK_LOOT_ACTION.THERE_ARE_LOOT:

					if (tutoController.ingameController.CheckThereAreLoot(slotIndex)) {
						Fsm.Event("Acomplished");
					}else {
						Fsm.Event("NotAcomplished");
					}
				break;
			}
		}
	}
}
