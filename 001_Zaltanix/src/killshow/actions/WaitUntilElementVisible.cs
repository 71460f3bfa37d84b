/*
 * Waits until the first DoozyUI element registered under elementName has the visibility given by
 * shouldBeVisible, then finishes.
 */
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;
using DoozyUI;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	public class WaitUntilElementVisible : FsmStateAction {

        public FsmString elementName;
		public FsmBool shouldBeVisible;

        private UIElement _element;

        public override void Reset() {
			_element = null;
        }

		public override void OnEnter() {
            _element = FindElement();
		}

        private UIElement FindElement() {
            return UIManager.GetUiElements(elementName.Value).FirstOrDefault();
        }

        public override void OnUpdate() {
            // The element may not exist on enter, so the lookup is retried each frame until one is
            // found.
            if (_element == null) {
                _element = FindElement();
            }

			if (_element != null && _element.isVisible == shouldBeVisible.Value) {
				Finish();
			}
        }

        public override void OnExit() {
            _element = null;
        }
	}
}
