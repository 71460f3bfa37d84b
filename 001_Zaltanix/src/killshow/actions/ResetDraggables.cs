/*
 * Re-enables the draggable component of every masked tutorial widget the controller holds,
 * reversing what ShowMask disables, then finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.killshow.actions {
	public class ResetDraggables : FsmStateAction {

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			List<MaskedTutorialWidget> allWidgets = tutoController.GetAllMaskedWidget();

			// If the controller has no widget list yet, it is filled from every loaded
			// MaskedTutorialWidget, inactive ones included, before the loop.
			if (allWidgets == null) {
				
				var masks = (MaskedTutorialWidget[]) Resources.FindObjectsOfTypeAll(typeof(MaskedTutorialWidget));
				tutoController.SetMaskedWidget(masks);
				allWidgets = tutoController.GetAllMaskedWidget();
			}

			foreach (MaskedTutorialWidget mask in allWidgets) {

				if (mask.draggableWidget != null) {

					mask.draggableWidget.enabled = true;
				}
			}

			Finish();
        }
	}
}
