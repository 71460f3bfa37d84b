/*
 * Highlights one tutorial widget by showing the hand pointer and mask on the widget chosen by
 * widgetToMask. It also disables the widget's draggable component when the widget asks for that,
 * and it finishes at once in every case.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;


namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class ShowMask : FsmStateAction {

		[Tooltip( "Nombre del GameObject de la escena que acepta input y provoca que se llame el callback (si es \"\" todos aceptan input)" )]
		public TYPE_MASKED_WIDGET widgetToMask;

		public override void Reset() {

			widgetToMask = TYPE_MASKED_WIDGET.NONE;
		}

		public override void OnEnter() {
			
			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			var widget = tutoController.GetMaskedWidget(widgetToMask);

			// On a miss, the controller's widget cache is refilled once from every loaded
			// MaskedTutorialWidget and the lookup is retried.
			if (widget == null) {
				
				var masks = (MaskedTutorialWidget[]) Resources.FindObjectsOfTypeAll(typeof(MaskedTutorialWidget));
				tutoController.SetMaskedWidget(masks);
				widget = tutoController.GetMaskedWidget(widgetToMask);
			}

			// Clearing comes before the null check, so the previous mask is removed even when no
			// widget is found.
			tutoController.maskFilterController.ShowMask(null);

			if (widget == null) {

				Finish();
				return;
			}

			if (widget.disableDraggableWidget && widget.draggableWidget != null) {

				widget.draggableWidget.enabled = false;
			}

			tutoController.maskFilterController.ShowHandPoint(widget);
			tutoController.maskFilterController.ShowMask(widget);

			Finish();
		}
	}
}
