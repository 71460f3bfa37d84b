/*
 * Tells the ingame controller to charge the ultimate by percent when its state is entered, then
 * finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class ChargeUlti : FsmStateAction {

		public float percent;

        /// <summary>
        /// Reset, run when the action is added or reset in the editor, defaults percent to 1.
        /// </summary>
        public override void Reset() {

            percent = 1f;
        }

		public override void OnEnter() {

			KillshowTutorialController tutoController = Owner.GetComponent<KillshowTutorialController>();

			tutoController.ingameController.ChargeUltimate(percent);

            Finish();
		}
	}
}
