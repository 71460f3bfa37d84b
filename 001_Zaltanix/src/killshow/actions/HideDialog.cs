/*
 * Calls HideDialog on the DialogTutorialPopup, fetched synchronously through the tutorial
 * controller's menu provider, when the state is entered, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip("Hides the dialog menu")]
	public class HideDialog : FsmStateAction {

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();
			var dialog = tutoController.menuProvider.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup");
			dialog.HideDialog();
			Finish();
		}
	}
}
