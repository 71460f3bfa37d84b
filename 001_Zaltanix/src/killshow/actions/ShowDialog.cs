/*
 * Configures the DialogTutorialPopup with this action's side, height, robot face, dialog key,
 * background and icon settings, shows it, and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Shows character dialog" )]
    public class ShowDialog : FsmStateAction {

        [Tooltip("Dialog localization tab")]
		public FsmString dialogKey;

		public TYPE_SIDE_DIALOG position;
		public TYPE_HEIGHT_DIALOG support;

		public TYPE_FACE_ROBOT face;
		public FsmBool blackBackGround;
		public FsmBool moreIcon;

        public override void Reset() {

            // Reset leaves dialogKey null, so a key must be assigned before the action runs.
            dialogKey = null;
        }

        public override void OnEnter() {

			EnableDialog();

            Finish();
        }

        protected void EnableDialog() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();
			// GetMenuNow returns the popup directly, unlike the callback form of GetMenu, so the
			// popup is configured and shown before Finish runs.
			var dialog = tutoController.menuProvider.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup");
			dialog.SetDialog(position, support, face, dialogKey.ToString(), blackBackGround.Value, moreIcon.Value);
			dialog.ShowDialog();
        }
	}
}
