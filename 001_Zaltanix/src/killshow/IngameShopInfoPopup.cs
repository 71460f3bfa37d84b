/*
 * Info popup for an in-game shop offer described by an InGameStaticModel. The caller passes the
 * model and an accept callback through SetIngameModel before showing. The in animation then looks
 * up the chest and resources in GameStaticModel and loads sprites through the asset provider to
 * fill the labels, images and the open-now button. Buying hides the popup and runs the callback,
 * which is cleared once the out animation finishes.
 */
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using zaltanix.coreserver.controllers;

using zaltanix.corebase;

using System;

using Zenject;

using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.resources;
using zaltanix.chests;








namespace zaltanix.killshow{
    public class IngameShopInfoPopup : KillShowBasicPopup
    {
        public Image illustration;
        public Image icon;

        public TextMeshProUGUI leagueNameLabel;
        public TextMeshProUGUI boxNameLabel;
        public TextMeshProUGUI timeLeftLabel;

        public GameObject openNowWidget;
        public BasicButton openNowButton;
        public GameObject anotherUnlockInProcessTitleObject;
        
        [Inject]
        private ServerTimeController _serverTime;
        [Inject]
        private ChestSystem _chestSystem;
        [Inject]
        private MenuProvider _menuProvider;
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")]
        private UserModel _userModel;
        [Inject]
        private UserController _userController;
        [Inject]
        private Zaltanix.Core.Game.Utils.ColorLibrary _colorLibrary;

        private Action _acceptCallback;

        private static char[] _arenaSeparators = new char[] { '_' };
        private ArenaStaticModel _currentArenaStaticModel;

        public ChestStaticModel model { get; private set; }
       
        public InGameStaticModel ingameModel { get; private set; }

        /// <summary>
        /// Must be called before the popup is shown, since OnInAnimationStart reads ingameModel
        /// without a null check.
        /// </summary>
        public void SetIngameModel(InGameStaticModel newIngameModel, Action acceptCallback)
        {
            ingameModel = newIngameModel;
            _acceptCallback = acceptCallback;
        }

        public void OnInAnimationStart()
        {
            var chestId = ingameModel.chest_id;
            // The chest model is exposed through the model property; nothing else in this class
            // reads it.
            model = _gameStaticModel.GetChest(chestId);
            var resourceNameId = ingameModel.result_resource;
            leagueNameLabel.text = Language.Get(resourceNameId, "RESOURCES");
            var amount = ingameModel.amount_result;
            boxNameLabel.text = amount.ToDotSeparated();
            illustration.sprite = _assetProvider.ProvideResourceByName<Sprite>(ingameModel.icon);

            ShowAnotherUnlockInProcessMode();


            // These are two separate resource lookups: result_resource supplies the small icon,
            // and ingameModel.resource supplies the sprite on the open-now button, whose label
            // shows ingameModel.amount.
            var resoucereResource = this._gameStaticModel.GetResource(ingameModel.result_resource);
            this.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resoucereResource.icon);


            var resource = this._gameStaticModel.GetResource(ingameModel.resource);
            this.openNowButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resource.icon);

        }

        public void OnOutAnimationFinish()
        {
            _acceptCallback = null;
        }

        private void ShowFinishedOpenMode()
        {
            Hide();
        }

        private void ShowAnotherUnlockInProcessMode()
        {
            anotherUnlockInProcessTitleObject.SetActive(false);
            openNowWidget.SetActive(true);
            var amount = ingameModel.amount;
            openNowButton.label.text = amount.ToDotSeparated();
        }

        private void ShowUnlockMode()
        {
        }

        public void OnBuyClick()
        {
            // Runs the callback after Hide; with no callback set, the click only closes the popup.
            Hide();

            if (_acceptCallback != null)
            {
                _acceptCallback();
            }
        }

    }

}
