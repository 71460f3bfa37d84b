/*
 * Base menu that handles the device back button and adds a close sound. Back goes to the menu
 * named in backToMenu, which is loaded through MenuProvider and shown as the main menu. When that
 * name is empty, back instead asks the user to confirm quitting the application.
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


using zaltanix.kernel;

using Zenject;
using FMODUnity;


namespace zaltanix.killshow{
    public class KillShowBasicMenu : BasicMenu
    {
        public string backToMenu = string.Empty;

        [Inject]
        protected MenuProvider _menuProvider;

        [EventRef]
        public string closeSound;


        public override void OnNativeBackButtonClick()
        {
            if (!string.IsNullOrEmpty(backToMenu))
            {
                // GetMenu delivers the menu through a callback, so the switch happens whenever
                // loading completes rather than within this call.
                _menuProvider.GetMenu<KillShowBasicMenu>(backToMenu, (menu) => {
                    _menuController.ShowMainMenu(menu);
                });
            }
            else
            {
                QuitGameAlert();
            }
        }

        private void QuitGameAlert()
        {
            ConfirmationPopup popup = _menuProvider.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");

            popup.SetTitleText(Language.Get("BU_CONFIRM_QUIT_TITLE", "BUILDER"));
            popup.SetDescriptionText(Language.Get("BU_CONFIRM_QUIT_DESCRIPTION", "BUILDER"));
            popup.SetAcceptButtonText(Language.Get("BU_YES", "BUILDER"));
            // Only accept quits; cancel has no callback.
            popup.SetAcceptButtonCallback(() => {
                Application.Quit();
            });
            popup.SetCancelButtonText(Language.Get("BU_CANCEL", "BUILDER"));
            popup.SetCancelButtonCallback(null);

            popup.SetAcceptAsNativeBackButton();

            popup.Show();
        }

        public void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();

            // An empty closeSound falls back to the generic back event.
            var sound = string.IsNullOrEmpty(closeSound) ? "event:/Sound/UI/ui_back" : closeSound;
            RuntimeManager.PlayOneShot(sound);
        }
    }

}
