/*
 * PlayMaker tutorial action that, on entering its state, forwards one battle-menu command to the
 * ingame controller reached through the owner's KillshowTutorialController, then finishes at once.
 * The chosen BATTLEMENU_ACTION selects the call, and joystick is read only by the enable-object
 * and disable-object cases.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class BattleMenuAction : FsmStateAction {

		public BATTLEMENU_ACTION action;
		public TYPE_JOYSTICK_TUTORIAL joystick;

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			// An action value outside the four cases calls nothing, but the action still finishes.
			switch(action) {

				case BATTLEMENU_ACTION.DISABLE_ALL:

					tutoController.ingameController.battleMenu.InitTutorial();
				break;
				case BATTLEMENU_ACTION.ENABLE_ALL:

					tutoController.ingameController.battleMenu.EndTutorial();
				break;
				case BATTLEMENU_ACTION.ENABLE_OBJECT:

					tutoController.ingameController.battleMenu.ActiveTutorialJoystick(joystick);
				break;
				case BATTLEMENU_ACTION.DISABLE_OBJECT:
					
					tutoController.ingameController.battleMenu.DeactiveTutorialJoystick(joystick);
					break;
			}

			Finish();
		}
	}
}
