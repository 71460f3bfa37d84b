/*
 * Warning menu that formats a stored time-left value into a localized label and hides itself three
 * seconds after each in animation starts. SetTimeLeft must be called before showing, because the
 * label is built from the stored value then. A running hide coroutine is stopped before a new one
 * starts, so showing again restarts the three-second wait.
 */
using System.Collections;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.killshow.sound;
using zaltanix.ui;
using TMPro;
using UnityEngine;

namespace zaltanix.killshow
{
	public class DeathAreaWarningMenu : BasicMenu
	{
		public TextMeshProUGUI label;

		private const float DURATION = 3f;

		private float _timeLeft;

		private Coroutine _waitAndHideCoroutine;
		
		
		public void SetTimeLeft(float newTimeLeft)
		{
			_timeLeft = newTimeLeft;
		}

		public void OnInAnimationStart()
		{
			SoundData.UISound ("event:/Sound/UI/ui_popup_open");

			// Time is formatted with seconds as the smallest unit.
			label.text = string.Format(Language.Get("BU_DEATH_AREA_WARNING", "BUILDER"), _timeLeft.ToShortReadableTime(minUnit:Zaltanix.Core.Game.Utils.ExtensionMethods.TIME_UNIT.SEC));

			if(_waitAndHideCoroutine != null)
			{
				StopCoroutine(_waitAndHideCoroutine);
				_waitAndHideCoroutine = null;
			}
			_waitAndHideCoroutine = StartCoroutine(WaitAndHide());
		}
		
		private IEnumerator WaitAndHide()
		{
			yield return new WaitForSeconds(DURATION);
			Hide();
		}
	}
}
