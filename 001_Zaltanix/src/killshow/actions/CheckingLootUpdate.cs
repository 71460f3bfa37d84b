/*
 * Polls a loot slot every frame while its state is active and sends Acomplished or NotAcomplished
 * for the current answer, but only for outcomes whose send flag is on. With a flag off, that
 * outcome is ignored and polling continues; Finish is never called.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class CheckingLootUpdate : FsmStateAction {

		public int slotIndex;
		public CHECK_LOOT_ACTION action;

        public FsmBool sendAcomplished;
        public FsmBool sendNotAcomplished;

        public override void Reset() { }

        public override void OnUpdate() {
			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			// IS_OPENING tests opening without pay at slotIndex; THERE_ARE_LOOT tests whether that
			// slot has loot.
			switch(action) {

				case CHECK_LOOT_ACTION.IS_OPENING:

					if (tutoController.ingameController.CheckIsOpeningWithoutPay(slotIndex)) {
						if(sendAcomplished.Value)Fsm.Event("Acomplished");
					}else {
                        if(sendNotAcomplished.Value)Fsm.Event("NotAcomplished");
					}
				break;

				case CHECK_LOOT_ACTION.THERE_ARE_LOOT:

					if (tutoController.ingameController.CheckThereAreLoot(slotIndex)) {
                        if(sendAcomplished.Value)Fsm.Event("Acomplished");
					}else {
                        if(sendNotAcomplished.Value)Fsm.Event("NotAcomplished");
					}
				break;
			}
        }
	}
}
