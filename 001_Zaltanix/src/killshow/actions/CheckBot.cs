/*
 * Waits up to waitTime seconds for a bot condition to hold, sending Acomplished as soon as it does
 * or NotAcomplished once the time runs out. OnEnter checks once and may answer at once; otherwise
 * the waiting flag lets OnUpdate re-check every frame, count currentTime down by the frame's delta
 * time and stop after one event is sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class CheckBot : FsmStateAction {

		public FsmFloat waitTime = 0f;
		public BotCheckConditions condition;

		private float currentTime;

		private bool waiting;

		private KillshowTutorialController tutorialController;

		public override void Reset() { }

		private void DoEvents(bool _acomplished) {

			if (_acomplished) {

				waiting = false;
				this.Fsm.Event("Acomplished");
			}
			else {

				waiting = false;
				this.Fsm.Event("NotAcomplished");
			}
		}

		/// <summary>
		/// Only IS_DEAD is evaluated; any other condition stays false, so it ends as NotAcomplished
		/// when the wait expires.
		/// </summary>
		private bool CheckAccomplished() {

            bool accomplished = false;

            switch (condition) {

                case BotCheckConditions.IS_DEAD:
                    if (tutorialController.ingameController.BotDead()) {

                        accomplished = true;
                    }
                break;
            }

            return accomplished;
        }

		public override void OnEnter() {

            tutorialController = this.Owner.GetComponent<KillshowTutorialController>();

            bool accomplished = CheckAccomplished();

            currentTime = waitTime.Value;
            waiting = true;

            // With waitTime 0 or less and the condition not met, NotAcomplished goes out on enter
            // without a single frame of waiting.
            if (accomplished) {

                waiting = false;
                this.Fsm.Event("Acomplished");
            }
            else if (waitTime.Value <= 0) {

                waiting = false;
                
                this.Fsm.Event("NotAcomplished");
            }
        }

        public override void OnUpdate() {
			base.OnUpdate();

			if (waiting) {

				bool accomplished = CheckAccomplished();

				if (accomplished) {

					DoEvents(accomplished);
				}
				else {

					// Example: waitTime 1.5 at 0.5 seconds per frame counts 1.0, 0.5, 0.0 and
					// reports failure on the third unsuccessful update.
					currentTime -= Time.deltaTime;

					if (currentTime <= 0) {

						DoEvents(accomplished);
					}
				}
			}
        }
	}
}
