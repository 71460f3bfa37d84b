/*
 * Popup whose accept button opens the URL held in GameSettings.URL_GOOGLE_PLAY, with the settings
 * object supplied by Zenject injection.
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
using Newtonsoft.Json;


using Zenject;



namespace zaltanix.killshow{
    public class ForceUpdatePopup : BasicMenu
    {
        [Inject]
        private GameSettings _gameSettings;

        public ForceUpdatePopup()
        {
        }

        public void OnAcceptButtonClick()
        {
            Debug.LogError("OnAcceptButtonClick");
            // Nothing here hides the popup, so it stays shown after the link opens.
            Application.OpenURL(_gameSettings.URL_GOOGLE_PLAY);
            
        }
        
    }
}
