/*
 * Floats over a world entity and shows its name, level, team frame, health, ammo and kill count.
 * SetEntity binds the widget to an EntityController. It drops the previous subscriptions, takes
 * the anchor transform from the mesh controller, fills the labels, passes the entity to both bars
 * and subscribes to its kill count. SetCanvasRect and SetReferenceCamera must be called before
 * Show or RefreshPosition, which project the anchor into canvas coordinates. Clear unbinds
 * everything and disposes the subscriptions.
 */
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;
using System;
using System.Collections.Generic;

namespace zaltanix.killshow {

    public class EntityHudWidget : MonoBehaviour {
        public UnityEngine.RectTransform canvasRect {get; private set;}
        public UnityEngine.RectTransform cachedTransform {get; private set;}
        public bool isShown {get; private set;}

        public Text nameLabel;
        public Image levelFrame;
        public TextMeshProUGUI levelLabel;
        public HealthBar healthBar;
        public AmmoBar ammoBar;
        public TemporaryLabelsWidget temporaryLabelsWidget;
        public TextMeshProUGUI killsLabel;

        [Inject]
        LobbySystem _lobbySystem;

        [Inject]
        CharacterSystem _characterSystem;

        [Inject]
        IAssetProvider _assetProvider;

        Transform _targetTransform;
        Camera _targetCamera;

        EntityController _entityController;

        /// <summary>
        /// Held so that rebinding or Clear can dispose them. Without that, a previous entity's kill
        /// stream would keep writing to the label.
        /// </summary>
        private List<IDisposable> _subscriptions = new List<IDisposable>();

        /// <summary>
        /// Indexed by the entity's teamId, so only team ids 0 to 2 have a frame.
        /// </summary>
        static string[] _levelFrameSpriteNames = new string[]{
            "tab_character_base_1",
            "tab_character_base_2",
            "tab_character_base_3"
        };

        void Awake() {
            cachedTransform = GetComponent<RectTransform>();
        }

        public void SetCanvasRect(RectTransform newCanvasRect) {
            canvasRect = newCanvasRect;
        }

        public void SetEntity(EntityController entityController) {
            ClearSubscriptions();

            _entityController = entityController;
            _targetTransform = _entityController.meshController.entityHudTransform;
            EntityModel entityModel = _entityController.model;
            int roomPlayerId = entityModel.roomPlayerId;
            if(entityModel.type == eEntityType.CHARACTER) {
                RoomPlayerModel roomPlayerModel = _lobbySystem.model.playersByRoomPlayerId[roomPlayerId];
                // Only the text before the first '#' is shown, so "abc#12" becomes "abc".
                string[] userNameParts = roomPlayerModel.userName.Split('#');
                nameLabel.text = userNameParts[0];
                CharacterModel characterModel = _characterSystem.GetModel(entityModel.id);
                // The stored level is shown plus one, so level 0 displays as "1".
                levelLabel.text = (characterModel.Level + 1).ToString();
            } else {
                // Non-character entities get a fixed name and level 1 and never look up a lobby
                // player.
                nameLabel.text = "MINION";
                levelLabel.text = "1";
            }

            healthBar.SetEntity(_entityController);
            ammoBar.SetEntity(_entityController);

			var subscription = entityModel.kills.Subscribe(x => {
                SetKills(x);
            });

            _subscriptions.Add(subscription);

			levelFrame.sprite = _assetProvider.ProvideResourceByName<Sprite>(
				_levelFrameSpriteNames[entityModel.teamId]
			);
        }

        public void SetReferenceCamera(Camera camera) {
            _targetCamera = camera;
        }

        /// <summary>
        /// Each Show resets the temporary labels and repositions the widget before it can be seen.
        /// </summary>
        public void Show() {
            if(isShown) {
                return;
            }

            isShown = true;
            gameObject.SetActive(true);
            temporaryLabelsWidget.Reset();
            healthBar.Show();
            RefreshPosition();
        }

        public void Hide() {
            if(!isShown) {
                return;
            }
            
            isShown = false;
            gameObject.SetActive(false);
        }

        public void Clear() {
            _entityController = null;
            _targetTransform = null;

            healthBar.Clear();
            ammoBar.Clear();
            ClearSubscriptions();
        }

        private void ClearSubscriptions() {
            for(int i = 0; i < _subscriptions.Count; ++i) {
                _subscriptions[i].Dispose();
            }
            _subscriptions.Clear();
        }

        /// <summary>
        /// Needs the camera, the canvas rect and a bound target, so it only works after SetEntity
        /// and the two setters.
        /// </summary>
        public void RefreshPosition() {
            var widgetPosition = UIUtil.WorldToCanvasPosition(_targetCamera, canvasRect, _targetTransform.position);
            cachedTransform.anchoredPosition = widgetPosition;
        }

        private void SetKills(int kills) {
            killsLabel.text = kills.ToString();
        }
    }

}
