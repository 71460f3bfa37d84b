/*
 * Shows one lobby slot as waiting or ready. SetRoomPlayerModel decides whether the slot holds a
 * player; if it does, it subscribes to the player's lobby step and updates color, loading icon and
 * isReady on each value. The refresh callback is invoked only for changes that arrive after
 * SetRoomPlayerModel has returned. Hide disposes the subscription and forgets both the model and
 * the callback.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class LobbyPlayerWidget : MonoBehaviour
    {
        public RoomPlayerModel roomPlayerModel { get; private set; }

        public delegate void OnRefresh();

        public Image icon;
        public Transform loadingIconTransform;

        [Inject] private IAssetProvider _assetProvider;
        [Inject] private ColorLibrary _colorLibrary;

        private static Color _iconNotReadyColor;
        private static bool _isStaticInitialized;

        public bool isReady { get; private set; }

        private LobbyPlayerWidget.OnRefresh _refreshCallback;
        private bool _sendCallback;
        private List<IDisposable> _subscriptions = new List<IDisposable>();

        public void SetRefreshCallback(OnRefresh newRefreshCallback)
        {
            _refreshCallback = newRefreshCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            ClearSubscriptions();
            roomPlayerModel = null;
            _refreshCallback = null;
            gameObject.SetActive(false);
        }

        public void SetRoomPlayerModel(RoomPlayerModel newRoomPlayerModel)
        {
            // Kept false while subscribing, so a value delivered during Subscribe updates the
            // widget without firing the refresh callback; it is set to true at the end.
            _sendCallback = false;
            ClearSubscriptions();
            roomPlayerModel = newRoomPlayerModel;

            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _iconNotReadyColor = _colorLibrary.GetAssociatedColor("lobbyPlayerWidgetNotReady");
            }

            // && binds tighter than ||. The slot counts as empty when there is no model, or when
            // there is no Photon player unless the model is a bot with a user name. A bot with a
            // user name therefore counts as present even without a Photon player.
            if (roomPlayerModel == null || (!roomPlayerModel.isBot || roomPlayerModel.userName == null) && roomPlayerModel.photonPlayer == null)
            {
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("defaultAvatar",false,CleanType.MENU);
                icon.color = _iconNotReadyColor;
                loadingIconTransform.gameObject.SetActive(true);
                isReady = false;
            }
            else
            {
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("defaultAvatar",false,CleanType.MENU);
                IDisposable subscription = roomPlayerModel.lobbyStep.Subscribe(delegate(int lobbyStep)
                {
                    // Bots are ready at once; human players become ready from lobby step 4. E.g.
                    // step 3 keeps the loading icon shown, and step 4 hides it.
                    if (roomPlayerModel.isBot || lobbyStep >= 4)
                    {
                        isReady = true;
                        icon.color = Color.white;
                        loadingIconTransform.gameObject.SetActive(false);
                    }
                    else
                    {
                        isReady = false;
                        icon.color = _iconNotReadyColor;
                        loadingIconTransform.gameObject.SetActive(true);
                    }

                    if (_refreshCallback != null && _sendCallback)
                    {
                        _refreshCallback();
                    }
                });
                _subscriptions.Add(subscription);
            }

            _sendCallback = true;
        }

        private void ClearSubscriptions()
        {
            int subscriptionCount = _subscriptions.Count;
            for (int n = 0; n < subscriptionCount; n++)
            {
                IDisposable subscription = _subscriptions[n];
                subscription.Dispose();
            }

            _subscriptions.Clear();
        }
    }
}
