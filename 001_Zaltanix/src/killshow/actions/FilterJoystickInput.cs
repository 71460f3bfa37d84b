/*
 * Restricts tutorial input and wires one-shot joystick callbacks that drive the state machine.
 * OnEnter copies the clickable names into the controller's FilteredInputModule, gets the
 * JoystickTutorialHandler for joystickHandler and sets its down and up callbacks, then finishes at
 * once. The callbacks outlive the action: a press can hide the mask and dialog or show another
 * dialog, and a release sends OnTouchUnhandled.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.input;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class FilterJoystickInput : FsmStateAction {

		[Tooltip( "Nombre del GameObject de la escena que acepta input y provoca que se llame el callback (si es \"\" todos aceptan input)" )]
        public FsmString clickableObject;
		public TYPE_JOYSTICK_TUTORIAL joystickHandler;

		[Tooltip( "Nombre de los GameObject de la escena que acepta input pero no provocan que se llamen los callbacks" )]
        public FsmString[] clickableWithoutCallbackObjects;

        public FsmBool hideMaskWhenPress;
		public FsmBool hideDialogWhenPress;
		public FsmBool hideDialogWhenUnPress;
		public FsmBool showOtherDialogWhenPress;
		public FsmString dialogKey;
		public TYPE_SIDE_DIALOG position;
		public TYPE_HEIGHT_DIALOG support;
		public TYPE_FACE_ROBOT faceRobot;
		public FsmBool blackBackGround;
		public FsmBool moreIcon;

		public override void Reset() {

            clickableObject = "fdsagdfhgfdhdgasd";
            clickableWithoutCallbackObjects = null;
		}

		public override void OnEnter() {

			KillshowTutorialController tutorialController = Owner.GetComponent<KillshowTutorialController>();

            FilteredInputModule inputModule = tutorialController.inputModule;

			inputModule.clickableObject = clickableObject.Value;

			// Each FsmString is unwrapped to its Value in the same order, because the input module
			// takes plain strings; the array must exist for its Length to be read.
			string[] unHandledObjects = new string[clickableWithoutCallbackObjects.Length];

			for (int i = 0; i < clickableWithoutCallbackObjects.Length; i++) {

				unHandledObjects[i] = clickableWithoutCallbackObjects[i].Value;
			}

			inputModule.clickableWithoutCallbackObjects = unHandledObjects;

            var allHandlers = tutorialController.GetJoystickHandler(joystickHandler);

            // On a null lookup, every JoystickTutorialHandler Unity has loaded, inactive ones
            // included, is registered with the controller and the lookup is retried.
            if (allHandlers == null) {

                var handlers = (JoystickTutorialHandler[])Resources.FindObjectsOfTypeAll(typeof(JoystickTutorialHandler));
                tutorialController.SetJoystickHandlers(handlers);
                allHandlers = tutorialController.GetJoystickHandler(joystickHandler);
            }

           var jHandler = allHandlers ;

            // Each callback sets itself to null on its first call, so one press and one release
            // are handled per setup.
            jHandler.onJoystickUpCallback = () => {

                if (hideDialogWhenUnPress.Value) {

                    var LocalDialog = tutorialController.menuProvider.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup");
                    LocalDialog.Hide();
                }

                jHandler.onJoystickUpCallback = null;

                this.Fsm.Event("OnTouchUnhandled");
            };

			jHandler.onJoystickDownCallback = () => {

                jHandler.onJoystickDownCallback = null;

                // With neither hide flag set, a press only sends OnTouchHandled and
                // showOtherDialogWhenPress is ignored; when either hide flag is set,
                // OnTouchHandled is not sent.
                if (!hideMaskWhenPress.Value && !hideDialogWhenPress.Value) {

                    this.Fsm.Event("OnTouchHandled");
                    return;
                }

                if (hideMaskWhenPress.Value) {

                    // The same null calls HideMask uses to clear the mask and hand pointer.
                    tutorialController.maskFilterController.ShowMask(null);
					tutorialController.maskFilterController.ShowHandPoint((MaskedTutorialWidget)null);
                }

                if (hideDialogWhenPress.Value) {

                    var dialog = tutorialController.menuProvider.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup");
					dialog.Hide();
                }

				if (showOtherDialogWhenPress.Value) {
					
					EnableDialog();
				}
			};

			Finish();
		}

		/// <summary>
		/// Builds the DialogTutorialPopup from this action's dialog fields and shows it, the same
		/// way ShowDialog's EnableDialog does.
		/// </summary>
		protected void EnableDialog() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();
			var dialog = tutoController.menuProvider.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup");
			dialog.SetDialog(position, support, faceRobot, dialogKey.ToString(), blackBackGround.Value, moreIcon.Value);
			dialog.ShowDialog();
        }
	}
}
