using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver;
using zaltanix.corebase.global_state;
using zaltanix.corebase.shields;
using zaltanix.corebase.announcements;
using zaltanix.corebase.chats;
using zaltanix.coreserver.calls.chats;
using zaltanix.coreserver.calls.accounts;
using zaltanix.coreserver.calls.global_state;
using zaltanix.coreserver.calls.errors;
using zaltanix.coreserver.calls.avatars;
using zaltanix.coreserver.calls.titles;
using zaltanix.coreserver.calls.announcements;
using zaltanix.ui;
using zaltanix.utils;
using zaltanix.network;
using zaltanix.corebase.utils;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using Photon.Chat;
using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using zaltanix.corebase.advertising;

using zaltanix.socialserver;
using zaltanix.coreserver.controllers;

using zaltanix.corebase;
using Newtonsoft.Json;


using Zenject;



namespace zaltanix.killshow{
    /// <summary>
    /// Popup shown when an update must be installed; its only action sends the player to the store
    /// page.
    /// </summary>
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
            // Opens the store link from the injected settings; the popup stays open, so it keeps
            // blocking play on return.
            Application.OpenURL(_gameSettings.URL_GOOGLE_PLAY);
            
        }
        
    }
}
