/*
 * Two-button confirmation popup whose texts and callbacks the caller sets before showing it.
 * Accept and cancel each hide the popup first and then run their callback if one is set. A
 * background click counts as cancel, and the device back button picks accept or cancel by a flag.
 * Disabling clears both callbacks and the flag and hides at once, so one use does not leak into
 * the next.
 */
using zaltanix.killshow.sound;
using zaltanix.ui;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace zaltanix.killshow
{
	public class ConfirmationPopup : KillShowBasicPopup {

		public TextMeshProUGUI title;
		public TextMeshProUGUI descriptionLabel;

		public BasicButton acceptButton;
		public BasicButton cancelButton;

		private UnityAction _acceptCallback;
		private UnityAction _cancelCallback;

		private bool _isAcceptNativeBackButton;

		private void OnDisable()
		{
			_acceptCallback = null;
			_cancelCallback = null;
			_isAcceptNativeBackButton = false;
			HideNow();
		}
		
		public void SetTitleText(string text)
		{
			title.text = text;
		}

		public void SetDescriptionText(string text)
		{
			descriptionLabel.text = text;
		}

		public void SetAcceptButtonText(string text)
		{
			acceptButton.label.text = text;
		}

		public void SetCancelButtonText(string text)
		{
			cancelButton.label.text = text;
		}

		/// <summary>
		/// Null is allowed; the button then only hides the popup.
		/// </summary>
		public void SetAcceptButtonCallback(UnityAction callback)
		{
			_acceptCallback = callback;
		}

		public void SetCancelButtonCallback(UnityAction callback)
		{
			_cancelCallback = callback;
		}

		public void SetAcceptAsNativeBackButton()
		{
			_isAcceptNativeBackButton = true;
		}

		/// <summary>
		/// Cancel handling is also the default, since OnDisable resets the flag to false.
		/// </summary>
		public void SetCancelAsNativeBackButton()
		{
			_isAcceptNativeBackButton = false;
		}

		public void OnAcceptButtonClick()
		{
			Hide();
			if(_acceptCallback != null)
			{
				_acceptCallback.Invoke();
			}
		}

		public void OnCancelButtonClick()
		{
			Hide();
			if(_cancelCallback != null)
			{
				_cancelCallback.Invoke();
			}
		}

		public override void OnPopupBackgroundClick()
		{
			OnCancelButtonClick();
		}

		public override void OnNativeBackButtonClick()
		{
			if (_isAcceptNativeBackButton)
			{
				OnAcceptButtonClick();
			}
			else
			{
				OnCancelButtonClick();
			}
		}
	}

}
