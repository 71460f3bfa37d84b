/*
 * Animates a tutorial dialog widget made of a dialog element and a robot element. SetWidget only
 * stores the text, face, side and tween flag, and the text reaches the label only in
 * StartDialogShowing. ShowWidget activates the object and shows the dialog, or, if the dialog is
 * already visible, hides it first and re-shows it when FinishAnimDialogHiding reports the hide
 * finished. The waitingDialog and finishAnim flags tell that method whether a finished hide was
 * such a swap or a final hide. A final hide runs the stored callback and deactivates the object.
 */
using System;
using zaltanix.killshow.actions;
using zaltanix.killshow.sound;
using Zaltanix.Killshow.UI.Tweens;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class DialogTutorialWidget : MonoBehaviour
    {
        public ParticleSystem faceFx;

        private TYPE_SIDE_DIALOG position;
        public TextMeshProUGUI dialogText;
        public RectTransform leftPos;
        public RectTransform rightPos;
        public Image currentRobot;
        public RectTransform currentFaceParent;

        public KillshowMoveTween moveTween;
        private bool moreTween;
        private bool tweening;

        public System.Collections.Generic.List<FaceRobot> faces;

        public UIElement currentUiElement;
        public UIElement uiElementDialog;

        /// <summary>
        /// Set when a visible dialog is hidden so that it is shown again with the new content once
        /// its hide animation ends.
        /// </summary>
        private bool waitingDialog = false;
        private bool waitingRobot = false;
        /// <summary>
        /// Set by HideWidget when a hide animation was started, so FinishAnimDialogHiding completes
        /// the final hide instead of re-showing the dialog.
        /// </summary>
        private bool finishAnim = false;

        private TYPE_FACE_ROBOT face;

        private bool isShowing;

        private string textAux;
        private bool _moreAux;

        public bool isVisible;
        
        private Action hideCallback;

        private void PutFace()
        {
            // Every face is deactivated, and there is no break, so the last entry matching the
            // stored face wins. That face is reparented, reset to an identity local transform and
            // enabled.
            FaceRobot get = null;
            foreach (var auxFace in faces)
            {
                auxFace.rect.gameObject.SetActive(false);

                if (auxFace.face == face)
                {
                    get = auxFace;
                }
            }

            if (get != null && currentFaceParent != null)
            {
                get.rect.SetParent(currentFaceParent);
                get.rect.localPosition = Vector3.zero;
                get.rect.localRotation = Quaternion.identity;
                get.rect.localScale = Vector3.one;
                get.rect.gameObject.SetActive(true);
            }

            // The face effect is moved to the face parent and replayed on every call, whether or
            // not a face matched.
            if (faceFx != null && currentFaceParent != null)
            {
                faceFx.transform.SetParent(currentFaceParent);
                faceFx.transform.localPosition = Vector3.zero;
                faceFx.gameObject.SetActive(true);
                faceFx.Play();
            }
        }

        private void HideAndShow()
        {
            if (uiElementDialog.isVisible)
            {
                waitingDialog = true;
                uiElementDialog.Hide();
            }
            else
            {
                uiElementDialog.Show();
                // CENTER hides the robot element. Other sides show it, and the robot and face are
                // placed first only if the robot element is already visible.
                if (position != TYPE_SIDE_DIALOG.CENTER)
                {
                    if (currentUiElement.isVisible)
                    {
                        StartRobotShowing();
                    }

                    currentUiElement.Show();
                }
                else
                {
                    currentUiElement.Hide();
                }
            }
        }

        public void StartDialogShowing()
        {
            SoundData.UISound("event:/Sound/UI/ui_popup_open");
            dialogText.text = textAux;
            moveTween.gameObject.SetActive(moreTween);
        }

        public void StartRobotShowing()
        {
            switch (position)
            {
                // Any other side, such as CENTER, leaves the robot where it is, but the face is
                // still updated below.
                case TYPE_SIDE_DIALOG.LEFT:
                    currentRobot.rectTransform.SetParent(leftPos);
                    currentRobot.rectTransform.localPosition = Vector3.zero;
                    currentRobot.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                    break;
                case TYPE_SIDE_DIALOG.RIGHT:
                    currentRobot.rectTransform.SetParent(rightPos);
                    currentRobot.rectTransform.localPosition = Vector3.zero;
                    currentRobot.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                    break;
            }

            PutFace();
        }

        public void FinishAnimDialogHiding()
        {
            // For a final hide, the callback runs once and is cleared, finishAnim is reset and the
            // object is deactivated.
            if (finishAnim)
            {
                if (hideCallback != null)
                {
                    hideCallback();
                }

                hideCallback = null;
                finishAnim = false;
                gameObject.SetActive(false);
            }
            else
            {
                // With neither a final hide nor a pending swap, the call does nothing.
                if (!waitingDialog) return;

                waitingDialog = false;
                if (uiElementDialog != null)
                {
                    uiElementDialog.Show();
                }

                if (currentUiElement != null)
                {
                    if (position != TYPE_SIDE_DIALOG.CENTER)
                    {
                        if (currentUiElement.isVisible)
                        {
                            StartRobotShowing();
                        }

                        currentUiElement.Show();
                    }
                    else
                    {
                        currentUiElement.Hide();
                    }
                }
            }
        }
        
        public void FinishAnimDialogShowing()
        {

        }

        public void FinishAnimRobotHiding()
        {
            // Puts the robot back at its parent's origin after its hide animation.
            currentRobot.rectTransform.localPosition = Vector3.zero;
        }

        public void FinishAnimRobotShowing()
        {

        }

        public void SetWidget(string _text, bool _moreTween, TYPE_FACE_ROBOT _face, TYPE_SIDE_DIALOG _position)
        {
            this.position = _position;
            this.face = _face;
            this.textAux = _text;
            this.moreTween = _moreTween;
        }

        public void ShowWidget()
        {
            isVisible = true;
            gameObject.SetActive(true);
            HideAndShow();
        }

        public void StartTween()
        {
            // The tweening flag is set even when the tween cannot play because the object is
            // inactive or has no tween.
            if (gameObject.activeInHierarchy && moveTween != null)
            {
                moveTween.Play();
            }
            tweening = true;
        }

        public void StopTween()
        {
            if (moveTween != null)
            {
                moveTween.Stop();
            }
            tweening = false;
        }

        public void HideWidget(Action _hideCallback = null)
        {
            hideCallback = _hideCallback;
            // finishAnim ends up true if either element had to animate out, and deactivation then
            // waits for FinishAnimDialogHiding. With nothing visible, the callback runs and the
            // object deactivates immediately.
            finishAnim = false;
            if (currentUiElement != null && currentUiElement.isVisible)
            {
                finishAnim = true;
                currentUiElement.Hide();
            }
            if (uiElementDialog != null && uiElementDialog.isVisible)
            {
                finishAnim = true;
                uiElementDialog.Hide();
            }

            if (!finishAnim)
            {
                if (hideCallback != null)
                {
                    hideCallback();
                }

                hideCallback = null;

                gameObject.SetActive(false);
            }

            // isVisible is cleared at once, even while a hide animation is still running.
            isVisible = false;
        }
    }
}
