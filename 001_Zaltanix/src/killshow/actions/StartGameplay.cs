/*
 * Starts or ends tutorial gameplay through the ingame controller's StartTest or FinishTest and
 * finishes only when that call's completion callback fires. For START_GAME, the intro camera
 * timings, intro distance and jump flag are copied onto the controller before StartTest is called.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class StartGameplay : FsmStateAction {

		public GameplayActions action;

		/// <summary>
		/// Field initialisers give 2 for each camera timing, 10 for the intro distance and jumping
		/// on; the empty Reset leaves them as they are.
		/// </summary>
		public FsmFloat timeIntroCamAnimation = 2f;
        public FsmFloat timeOutroCamAnimation = 2f;
		public FsmFloat timeIntroPauseBetween = 2f;
		public FsmFloat distanceIntro = 10f;
		public FsmBool jumpIntro = true;

        public override void Reset() { }

		public override void OnEnter() {
			
			KillshowTutorialController tutoController = Owner.GetComponent<KillshowTutorialController>();

			switch(action) {

				case GameplayActions.START_GAME:
					
					tutoController.ingameController.timeIntroCamAnimation = timeIntroCamAnimation.Value;
                    tutoController.ingameController.timeOutroCamAnimation = timeOutroCamAnimation.Value;
                    tutoController.ingameController.timeIntroPauseBetween = timeIntroPauseBetween.Value;
                    tutoController.ingameController.distanceIntro = distanceIntro.Value;
                    tutoController.ingameController.jumpIntro = jumpIntro.Value;

					tutoController.ingameController.StartTest(() => {

						Finish();
					});

				break;

				case GameplayActions.END_GAME:
					
					tutoController.ingameController.FinishTest(() => {

						Finish();
					});
				break;
			}
		}
	}
}
