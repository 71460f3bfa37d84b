/*
 * Forwards pointer enter and exit events from its button to callbacks set by the owner, and
 * toggles its own visibility. If a callback is unset, that event does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace zaltanix.killshow
{
	public class CancelSkillWidget : MonoBehaviour
	{
		#region Callbacks
		public delegate void OnWidgetClick();
		#endregion
		
		
		#region Private variables
		/// <summary>
		/// Each setter replaces the previous callback, and passing null turns that event off. The
		/// event data is not passed on.
		/// </summary>
		private OnWidgetClick _pointerEnterCallback;
		private OnWidgetClick _pointerExitCallback;
		#endregion
		
		
		#region Public functions
		public void SetPointerEnterCallback(OnWidgetClick newPointerEnterCallback)
		{
			_pointerEnterCallback = newPointerEnterCallback;
		}
		
		public void SetPointerExitCallback(OnWidgetClick newPointerExitCallback)
		{
			_pointerExitCallback = newPointerExitCallback;
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
		#endregion
		
		
		#region Public callbacks
		public void OnButtonPointerEnter(BaseEventData eventData)
		{
			if (_pointerEnterCallback != null)
			{
				_pointerEnterCallback();
			}
		}
		
		public void OnButtonPointerExit(BaseEventData eventData)
		{
			if (_pointerExitCallback != null)
			{
				_pointerExitCallback();
			}
		}
		#endregion
	}
}
