/*
 * Single-button message popup: the caller sets the title, description, button label and an
 * optional accept callback. Pressing the button or tapping the background hides the popup and then
 * runs the callback. Disabling the object drops the callback and hides at once.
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
    public class LabelPopup : KillShowBasicPopup
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI descriptionLabel;

        public BasicButton acceptButton;

        private UnityEngine.Events.UnityAction _acceptCallback;

        public LabelPopup()
        {
        }

        private void OnDisable()
        {
            // Clearing the callback on disable keeps a callback from one showing from firing on a
            // later one.
            _acceptCallback = null;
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

        public void OnAcceptButtonClick()
        {
            Hide();

            if (_acceptCallback != null)
            {
                _acceptCallback();
            }
        }

        public override void OnPopupBackgroundClick()
        {
            // There is no cancel path, so an outside tap counts as accepting and runs the accept
            // callback.
            OnAcceptButtonClick();
        }

    }

}
