/*
 * On entering its state, passes null to the mask filter controller for both the mask and the hand
 * pointer, then finishes at once; FilterJoystickInput makes the same pair of calls when a press
 * hides the mask.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;


namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class HideMask : FsmStateAction {

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			tutoController.maskFilterController.ShowMask(null);
			tutoController.maskFilterController.ShowHandPoint((MaskedTutorialWidget)null);

			Finish();
		}
	}
}
