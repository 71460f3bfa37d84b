/*
 * Caches the tutorial controller on entering the state and finishes on the first update where the
 * ingame controller reports no attack being cast.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class WaitCasting : FsmStateAction {

        private KillshowTutorialController tutorialController;

        public override void Reset() { }

		public override void OnEnter() {
            tutorialController = Owner.GetComponent<KillshowTutorialController>();
		}

        public override void OnUpdate() {

            if (!tutorialController.ingameController.IsCastingAttack()) {
                Finish();
            }
        }
	}
}
