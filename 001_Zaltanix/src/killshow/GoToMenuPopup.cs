/*
 * Two-button confirmation popup; the caller sets the title, description, accept label and both
 * callbacks before showing it. Each button hides the popup first and then runs its callback if one
 * is set, and a background click counts as cancel. Disabling the object drops both callbacks and
 * hides at once, so a later showing never runs callbacks left from an earlier one.
 */
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using zaltanix.coreserver.controllers;

using zaltanix.corebase;



using Zenject;

namespace zaltanix.killshow{
    public class GoToMenuPopup : KillShowBasicPopup
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI descriptionLabel;

        public BasicButton acceptButton;
        public BasicButton cancelButton;

        private UnityEngine.Events.UnityAction _acceptCallback;
        private UnityEngine.Events.UnityAction _cancelCallback;

        public GoToMenuPopup()
        {
        }

        private void OnDisable()
        {
            _acceptCallback = null;
            _cancelCallback = null;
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

        public void SetAcceptButtonCallback(UnityEngine.Events.UnityAction callback)
        {
            _acceptCallback = callback;
        }

        public void SetCancelButtonCallback(UnityEngine.Events.UnityAction callback)
        {
            _cancelCallback = callback;
        }

        public void OnAcceptButtonClick()
        {
            // Hide runs before the callback, so a callback that opens another popup does so after
            // this one has started closing.
            Hide();

            if (_acceptCallback != null)
            {
                _acceptCallback();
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

        public override void OnPopupBackgroundClick()
        {
            // Tapping outside behaves exactly like cancel, including running the cancel callback.
            OnCancelButtonClick();
        }

    }

}
