/*
 * Drives the tutorial overlay: a focus image over the highlighted UI element and a pointing hand
 * in one of three modes. ShowMask places or hides the focus image. ShowHandPoint stops any running
 * hand animation first. For a null widget it hides everything; otherwise it moves the hand to the
 * widget and enables one mode: the blue hand with highlight particles and optional circling, the
 * white hand tween, or the focus button effect. currentWidget and handShowed are shared with the
 * HandAnimation coroutine, which loops while handShowed stays true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Killshow.UI.Tweens;

namespace zaltanix.killshow
{
    public class TutorialMaskFilterController : MonoBehaviour
    {
        public Canvas maskCanvas;
        public Image focusImage;
        public Color black = Color.black;
        public Color trans = Color.blue;
        public Camera cam;
        public RectTransform handPointer;
        public Image handSprite;
        public Image whiteHandSprite;
        public KillshowMoveTween whiteHandTween;
        public GameObject focusButton;
        public ParticleSystem focusButtonFX;
        public RectTransform highLightPointer;
        public ParticleSystem highLightParticle;

        private Texture2D customMask;
        private MaskedTutorialWidget currentWidget;
        private bool handShowed;

        public void ShowMask(MaskedTutorialWidget _widget)
        {
            // A null widget hides the focus image. Otherwise the image moves over the widget and
            // is shown only when the widget asks for the black mask.
            if (_widget == null)
            {
                focusImage.enabled = false;
            }
            else
            {
                focusImage.rectTransform.position = _widget.rectToMask.position;
                focusImage.enabled = _widget.blackMaskEnable;
            }
        }

        public void ShowHandPoint(MaskedTutorialWidget _widget)
        {
            // Stopping the white tween and every coroutine first means the previous widget's
            // animation cannot keep moving the hand after a switch.
            whiteHandTween.Stop();
            StopAllCoroutines();

            currentWidget = _widget;
            if (currentWidget == null)
            {
                handShowed = false;
                handSprite.gameObject.SetActive(false);
                whiteHandSprite.gameObject.SetActive(false);
                maskCanvas.enabled = whiteHandSprite.enabled = handSprite.enabled = false;
                highLightPointer.gameObject.SetActive(false);
                focusButton.SetActive(false);
            }
            else
            {
                // This turns on the canvas and the blue hand image unconditionally. The mode flags
                // below then overwrite handSprite.enabled, so the blue hand stays visible only in
                // BLUE_HAND mode.
                ShowHandPoint(currentWidget.rectToMask,currentWidget.flipHand);
                bool isBlueHand = _widget.focusMode == TYPE_FOCUS_MODE.BLUE_HAND;
                bool isWhiteHand = _widget.focusMode == TYPE_FOCUS_MODE.WHITE_HAND;
                bool isFocusButton = _widget.focusMode == TYPE_FOCUS_MODE.BUTTON_FOCUS;
                handSprite.enabled = isBlueHand;
                handSprite.gameObject.SetActive(isBlueHand);
                whiteHandSprite.enabled = isWhiteHand;
                whiteHandSprite.gameObject.SetActive(isWhiteHand);
                focusButton.SetActive(isFocusButton);
                if (isBlueHand)
                {
                    highLightPointer.gameObject.SetActive(true);
                    highLightParticle.Play();
                }
                else
                {
                    highLightParticle.Stop();
                    highLightPointer.gameObject.SetActive(false);
                }

                if(isWhiteHand)
                {
                    WhiteHandAnimation();
                }

                // Circling runs only for the blue hand, and only when the widget requests
                // animation.
                if (isBlueHand && currentWidget.doAnimation)
                {
                    StartCoroutine(HandAnimation());
                }

                if (isFocusButton)
                {
                    focusButtonFX.Play();
                }
            }
        }

        private void WhiteHandAnimation()
        {
            whiteHandTween.Play();
        }

        /// <summary>
        /// Puts the hand and the highlight on the target and mirrors the hand in X (scale -1) when
        /// flipped. It also sets handShowed so HandAnimation may loop.
        /// </summary>
        private void ShowHandPoint(RectTransform _widget,bool _isFlipped)
        {
            handPointer.position = _widget.position;
            highLightPointer.position = _widget.position;
            handPointer.localScale = new Vector3((_isFlipped ? -1 : 1) , 1 , 1);
            maskCanvas.enabled = handSprite.enabled = true;
            handShowed = true;
        }

        IEnumerator HandAnimation()
        {
            float angle = currentWidget.startAngle;
            // inputSpeed is the time in seconds for one full turn, so a value of 4 gives π/2
            // radians per second.
            float speed = 2 * Mathf.PI / currentWidget.inputSpeed;
            float radius = currentWidget.inputRadius;

            while (handShowed)
            {
                angle += speed * Time.deltaTime;

                float cosine = Mathf.Cos(angle) * radius;
                float sine = Mathf.Sin(angle) * radius;
                // Sine on X and cosine on Y place angle 0 straight above the target. When
                // reversed, the offset is subtracted, so angle 0 sits below the target and the
                // hand circles the other way.
                Vector3 offset = new Vector3(sine, cosine, 0);

                if (currentWidget.isReverse)
                    handPointer.position = currentWidget.rectToMask.position - offset;
                else
                    handPointer.position = currentWidget.rectToMask.position + offset;

                var dir = handPointer.position - currentWidget.rectToMask.position;
                var calculatedAngle = currentWidget.isReverse ? Vector3.Angle(dir, Vector3.up) : Vector3.Angle(dir, Vector3.down);

                // The hand's angle from the reference axis, in degrees, is compared with
                // startAngle plus maxAngle; at or below that sum, the circling restarts. With
                // startAngle 0 and maxAngle 90, the hand starts at the top (180 degrees from
                // down), moves right and down, and snaps back once it reaches the side.
                if (currentWidget.startAngle + currentWidget.maxAngle >= Mathf.Abs(calculatedAngle))
                {
                    angle = currentWidget.startAngle;
                }

                yield return null;
            }
        }

        public Texture2D CreateMask(RectTransform _widget)
        {
            return null;
        }
    }
}
