/*
 * Stops or resumes gameplay input on the ingame controller according to action when the state is
 * entered, then finishes at once; any other value only finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class SetInput : FsmStateAction {

        public SET_INPUT_ACTIONS action;

        public override void OnEnter() {
			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			switch (action) {

				case SET_INPUT_ACTIONS.DISABLE:

					tutoController.ingameController.StopInput();
					break;
				case SET_INPUT_ACTIONS.ENABLE:

					tutoController.ingameController.ResumeInput();
					break;
			}

			Finish();
        }
	}
}
