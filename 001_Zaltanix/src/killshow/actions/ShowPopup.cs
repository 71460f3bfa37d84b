/*
 * Shows or hides the named KillShowBasicPopup, instantly or animated according to isInstantly,
 * once the menu provider hands it over.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DoozyUI;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class ShowPopup : FsmStateAction {

		public FsmString menuName;
		public FsmBool shouldShow;
		public FsmBool isInstantly;

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			tutoController.menuProvider.GetMenu<KillShowBasicPopup>(menuName.Value, (menu) =>{

				if (shouldShow.Value) {

					if (isInstantly.Value) {

						menu.ShowNow();
					}
					else {

						menu.Show();
					}
				}
				else {

					if (isInstantly.Value) {

						menu.HideNow();
					}
					else {

						menu.Hide();
					}
				}
			});

			// Finish is called without waiting for any show or hide animation.
			Finish();
		}
	}
}
