/*
 * Paged what's-new popup built on a HorizontalScrollSnap. Each in-animation start re-initialises
 * the scroll and jumps to page 0. The first start also makes every page toggle swap between
 * PromoGalleryWidget's small and large sizes on selection, with toggle 0 starting large. The
 * accept button, and the native back button through it, hides the popup and runs the accept
 * callback; disabling clears the callback and hides at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.UI.Extensions;

namespace zaltanix.killshow
{
	public class WhatsNewPopup : KillShowBasicPopup
	{
		public HorizontalScrollSnap scrollSnap;
		public BasicButton acceptButton;
		
		UnityAction _acceptCallback;
		bool _isScrollInitialized = false;

		public void OnInAnimationStart()
		{
			scrollSnap.Initialize();
			if (!_isScrollInitialized)
			{
				_isScrollInitialized = true;
				var toggles = scrollSnap.toggles;
				for (var i = 0; i < toggles.Length; i++)
				{
					var toggle = toggles[i];
					toggle.onValueChanged.AddListener(isSelected =>
						{
							var rectTransform = toggle.GetComponent<RectTransform>();
							if (isSelected)
							{
								rectTransform.sizeDelta = PromoGalleryWidget.largeToggleSize;
							}
							else
							{
								rectTransform.sizeDelta = PromoGalleryWidget.smallToggleSize;
							}
						}
					);
					toggle.GetComponent<RectTransform>().sizeDelta = PromoGalleryWidget.smallToggleSize;
				}
				scrollSnap.toggles[0].GetComponent<RectTransform>().sizeDelta = PromoGalleryWidget.largeToggleSize;
			}

			scrollSnap.TeleportToScreen(0);
		}

		void OnDisable()
		{
			_acceptCallback = null;
			
			HideNow();
		}

		public void SetAcceptButtonCallback(UnityAction callback)
		{
			_acceptCallback = callback;
		}

		public void OnAcceptButtonClick()
		{
			Hide();

			if (_acceptCallback != null)
			{
				_acceptCallback();
			}
		}

		/// <summary>
		/// Backdrop taps are ignored.
		/// </summary>
		public override void OnPopupBackgroundClick()
		{
		
		}

		public override void OnNativeBackButtonClick()
		{
			OnAcceptButtonClick();
		}
	}
}
