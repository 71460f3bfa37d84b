/*
 * Hides the DoozyUI element named SplashScreen on entering the state and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DoozyUI;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class HideSplash : FsmStateAction {


		public override void OnEnter() {

			UIManager.HideUiElement("SplashScreen", false, true);

			Finish();
		}
	}
}
