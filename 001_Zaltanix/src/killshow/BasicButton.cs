/*
 * Button wrapper that adds a click sound and press and release tweens driven by pointer events.
 * Start registers the sound unless SetSuccessCallback has already run. SetSuccessCallback and
 * RemoveCallbacks rebuild the onClick list so that the UI button's click handler and the sound
 * stay registered alongside any success callback. _isPressed records whether the pointer is held,
 * and _shownAsPressed records which visual state was last played, so each state plays only once.
 */
using zaltanix.killshow.sound;
using DG.Tweening;
using DoozyUI;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    public class BasicButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Button button;
        public UIButton uiButton;
        public TextMeshProUGUI label;

        public Image icon;

        protected Tween _pressedTween;
        protected Tween _releasedTween;

        bool _isPressed;
        bool _shownAsPressed;

        bool _isSoundInitialized = false;
        public bool isBackButton;
        [EventRef] public string clickSound;

        #region Unity Methods

        void Start()
        {
            // SetSuccessCallback goes through RemoveCallbacks, which already adds SoundClick.
            // Skipping here avoids a second registration and a doubled sound.
            if (_isSoundInitialized)
                return;

            if (button != null)
                button.onClick.AddListener(SoundClick);
        }
        
        #endregion



        #region Privates
        void SoundClick()
        {
            SoundData.ClickSound(isBackButton,clickSound);
        }


        #endregion

        #region API
        /// <summary>
        /// Replaces the stored tween, killing the previous one first so it can no longer animate
        /// the button.
        /// </summary>
        public void SetPressedTween(Tween pressedTween)
        {
            if (_pressedTween != null)
            {
                _pressedTween.Kill();
            }

            _pressedTween = pressedTween;
        }

        public void SetReleasedTween(Tween releasedTween)
        {
            if (_releasedTween != null)
            {
                _releasedTween.Kill();
            }

            _releasedTween = releasedTween;
        }

        public void SetSuccessCallback(UnityAction callback)
        {
            _isSoundInitialized = true;
            // Clears every listener and restores the defaults before adding the callback, so only
            // the latest callback stays registered.
            RemoveCallbacks();
            button.onClick.AddListener(callback);
        }

        public void RemoveCallbacks()
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(uiButton.ExecuteButtonClick);
            button.onClick.AddListener(SoundClick);
        }
        #endregion


        #region IPointer Implementation

        public void OnPointerDown(PointerEventData eventData)
        {
            _isPressed = true;

            PlayPressedTween();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _isPressed = false;

            PlayReleasedTween();
        }

        void PlayPressedTween()
        {
            // Guards against replaying the press when a pointer-enter follows a pointer-down with
            // no exit in between.
            if (_shownAsPressed)
            {
                return;
            }

            _shownAsPressed = true;

            if (_pressedTween != null)
            {
                // Restart(true) rewinds the tween and plays it from the start, including any
                // delay.
                _pressedTween.Restart(true);
                _pressedTween.PlayForward();
            }
        }

        void PlayReleasedTween()
        {
            if (!_shownAsPressed)
            {
                return;
            }

            _shownAsPressed = false;

            if (_releasedTween != null)
            {
                _releasedTween.Restart(true);
                _releasedTween.PlayForward();
            }
            else if (_pressedTween != null)
            {
                // With no release tween, the press tween jumps to its end and plays backwards,
                // reversing the press animation.
                _pressedTween.Goto(Mathf.Infinity);
                _pressedTween.PlayBackwards();
            }
        }

        /// <summary>
        /// Entering while the pointer is still held shows the pressed state again, and exiting
        /// while held shows the release. Dragging off and back onto the button therefore toggles
        /// the visual state.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_isPressed)
            {
                return;
            }

            PlayPressedTween();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_isPressed)
            {
                return;
            }

            PlayReleasedTween();
        }

        #endregion
    }
}
