/*
 * Configures and shows a tutorial dialog popup. SetDialog stores the side, height slot, robot
 * face, text key and two flags, then moves the dialog under the matching slot and hands the
 * localized text and settings to the shared widget. ShowDialog shows the popup before the widget.
 * HideDialog waits for the widget's hide animation to finish before hiding the popup. StartTween
 * and StopTween drive the widget's move tween, gated by the moreIcon flag given to SetDialog.
 */
using System;
using UnityEngine;
using Zaltanix.Killshow.UI.Tweens;
using TMPro;
using UnityEngine.UI;
using DoozyUI;
using zaltanix.killshow.sound;
using zaltanix.killshow.actions;

namespace zaltanix.killshow
{
    /// <summary>
    /// Pairs a dialog height value with the RectTransform that the dialog is moved under for that
    /// height.
    /// </summary>
    [Serializable]
    public class DialogHeightSupport
    {
        public TYPE_HEIGHT_DIALOG support;
        public RectTransform rect;
    }

    [Serializable]
    public class FaceRobot
    {
        public global::zaltanix.killshow.actions.TYPE_FACE_ROBOT face;
        public RectTransform rect;
    }

    public class DialogTutorialPopup : KillShowBasicPopup
    {
        public System.Collections.Generic.List<DialogHeightSupport> supports;
        public System.Collections.Generic.List<FaceRobot> faces;
        public RectTransform parentDialog;

        public RawImage blackBackgroundImage;

        private TYPE_SIDE_DIALOG position;
        private TYPE_HEIGHT_DIALOG support;
        private global::zaltanix.killshow.actions.TYPE_FACE_ROBOT face;
        private string key;
        private bool blackBackground;
        private bool moreIcon;

        public DialogTutorialWidget currentWidget;

        public void SetDialog(TYPE_SIDE_DIALOG _position, TYPE_HEIGHT_DIALOG _support, 
            global::zaltanix.killshow.actions.TYPE_FACE_ROBOT _face, string _key, bool _blackBackground, bool _moreIcon)
        {
            this.position = _position;
            this.support = _support;
            this.face = _face;
            this.key = _key;
            this.blackBackground = _blackBackground;
            this.moreIcon = _moreIcon;
            SetWidget();
        }

        public void ShowDialog()
        {
            Show();
            currentWidget.ShowWidget();
        }

        public void HideDialog()
        {
            // When the widget is visible, the popup hide is passed as the widget's hide callback
            // and so runs after the widget's animation; otherwise it runs at once.
            var diff = false;
            if (currentWidget.isVisible)
            {
                diff = true;
                currentWidget.HideWidget(DoHide);
            }

            if (!diff)
            {
                DoHide();
            }
        }

        private void DoHide()
        {
            Hide();
        }
        
        public void StartTween()
        {
            // The move tween object is activated and started only when SetDialog was given
            // moreIcon true; otherwise it is kept inactive.
            if (moreIcon)
            {
                currentWidget.moveTween.gameObject.SetActive(true);
                currentWidget.StartTween();
            }
            else
            {
                currentWidget.moveTween.gameObject.SetActive(false);
            }
        }

        public void StopTween()
        {
            currentWidget.StopTween();
        }

        private void SetWidget()
        {
            DialogHeightSupport get = null;
            // The first entry whose height matches wins; with no match, the dialog stays under its
            // current parent.
            foreach (var support in supports)
            {
                if (support.support == this.support)
                {
                    get = support;
                    break;
                }
            }

            if (get != null)
            {
                parentDialog.SetParent(get.rect);
                // Zeroing the local position after reparenting places the dialog at the chosen
                // slot's origin.
                parentDialog.localPosition = Vector3.zero;
            }
            
            var text = Language.Get(key, "TUTORIAL");
            currentWidget.SetWidget(text, moreIcon, face, position);

            blackBackgroundImage.enabled = blackBackground;
        }
    }
}
