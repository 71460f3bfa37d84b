/*
 * Loading popup with a spinning icon and a cancel button that appears only after a delay. Each
 * in-animation start hides the button and restarts the 5-second countdown, and Update then fades
 * the button in over 0.2 s. Background clicks are ignored, and cancelling hides the popup before
 * invoking the callback.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace zaltanix.killshow
{
	public class WaitOrCancelPopup : KillShowBasicPopup
	{
		const float CANCEL_BUTTON_DELAY = 5;
		const float CANCEL_BUTTON_TWEEN_DURATION = .2f;
		
		public TextMeshProUGUI title;
		public TextMeshProUGUI descriptionLabel;
		public RectTransform loadingIconTransform;
		public BasicButton cancelButton;
		public CanvasGroup cancelButtonCanvasGroup;

		private UnityAction _cancelCallback;
		private float _delayLeft;

		public void SetTitleText(string text)
		{
			title.text = text;
		}

		public void SetDescriptionText(string text)
		{
			descriptionLabel.text = text;
		}

		public void SetCancelButtonCallback(UnityAction callback)
		{
			_cancelCallback = callback;
		}

		public void SetCancelButtonText(string text)
		{
			cancelButton.label.text = text;
		}

		public void OnInAnimationStart()
		{
			cancelButton.gameObject.SetActive(false);
			_delayLeft = CANCEL_BUTTON_DELAY;
		}

		public override void OnPopupBackgroundClick()
		{
		
		}

		void Update()
		{
			// Turns 100 degrees per second around the screen axis, independent of frame rate.
			loadingIconTransform.Rotate(Vector3.forward * 100 * Time.deltaTime);
			// _delayLeft stays at or below zero after firing, so the fade runs once per showing.
			if (_delayLeft > 0)
			{
				_delayLeft -= Time.deltaTime;
				if (_delayLeft <= 0)
				{
					// time's up, display cancel button
					cancelButton.gameObject.SetActive(true);
					cancelButtonCanvasGroup.alpha = 0;
					cancelButtonCanvasGroup.DOFade(1, CANCEL_BUTTON_TWEEN_DURATION);
				}
			}
		}
		public void OnCancelButtonClick()
		{
			Hide();
			if (_cancelCallback != null)
			{
				_cancelCallback();
			}
		}
	}
}
