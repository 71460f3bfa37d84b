/*
 * Button that reports clicks by passing itself to a registered callback and shows selection
 * through optional DOTween tweens. SetRadioButtonCallback routes the base button's success
 * callback to that delegate. OnDisable drops the delegate, so it must be set again after
 * re-enabling. Select and Deselect only set isSelected and play tweens.
 */
using DG.Tweening;
using UnityEngine.Events;

namespace zaltanix.killshow
{
	public class RadioButton : BasicButton
	{
		public delegate void OnRadioButtonClick(RadioButton radioButton);

		protected OnRadioButtonClick _radioButtonCallback;

		protected Tween _selectedTween;
		protected Tween _deselectedTween;

		public bool isSelected { get; protected set; }
		public int index { get; protected set; }

		public void SetSelectedTween(Tween selectedTween)
		{
			if (_selectedTween != null)
			{
				// A replaced tween is killed so it cannot keep animating the button.
				_selectedTween.Kill();
			}
			_selectedTween = selectedTween;
		}

		public void SetDeselectedTween(Tween deselectedTween)
		{
			if (_deselectedTween != null)
			{
				_deselectedTween.Kill();
			}
			_deselectedTween = deselectedTween;
		}

		public void SetIndex(int newindex)
		{
			index = newindex;
		}

		public void SetRadioButtonCallback(OnRadioButtonClick radioButtonCallback)
		{
			_radioButtonCallback = radioButtonCallback;
			SetSuccessCallback(OnRadioButtonInternalClick);
		}

		protected virtual void OnDisable()
		{
			_radioButtonCallback = null;
		}

		public void Select()
		{
			isSelected = true;

			if (_selectedTween != null)
			{
				_selectedTween.Restart(true);
				_selectedTween.PlayForward();
			}
		}

		public void Deselect()
		{
			isSelected = false;

			if (_deselectedTween != null)
			{
				_deselectedTween.Restart(true);
				_deselectedTween.PlayForward();
			}
			else if (_selectedTween != null)
			{
				// Without a deselect tween, the select tween jumps to its end and plays back to
				// its start state.
				_selectedTween.Goto(float.PositiveInfinity);
				_selectedTween.PlayBackwards();
			}
		}

		void OnRadioButtonInternalClick()
		{
			if (_radioButtonCallback != null)
			{
				_radioButtonCallback(this);
			}
		}
	}
}
