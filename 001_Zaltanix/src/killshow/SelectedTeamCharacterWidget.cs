/*
 * Shows one lobby player slot and keeps it in step with the player's room model through UniRx
 * subscriptions. SetPlayerModel drops any earlier subscriptions, then subscribes to the character
 * template id to redraw the frame colour, name and icons. When a loading icon exists, it also
 * subscribes to the lobby step to toggle that icon, and Update spins it. The subscriptions live
 * until the next SetPlayerModel or Hide disposes them. Colours and the nickname format are shared
 * statics read once from the colour library.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UniRx;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.killshow
{
    public class SelectedTeamCharacterWidget : MonoBehaviour
    {
        public UnityEngine.UI.Image frame;
        public TMPro.TextMeshProUGUI characterNameLabel;
        public UnityEngine.UI.Text userNameLabel;
        public UnityEngine.UI.Image characterIcon;
        public UnityEngine.UI.Image characterTypeIcon;
        public UnityEngine.UI.Image partyIcon;
        public GameObject loadingIconBackgroundObject;
        public Transform loadingIconTransform;
        
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private ColorLibrary _colorLibrary;

        public bool showAsNeutral;

        public RoomPlayerModel playerModel { get; private set; }


        /// <summary>
        /// Degrees per second around the Z axis, scaled by frame time in Update.
        /// </summary>
        private const float ROTATION_SPEED = 50;
        
        private static Color _frameCharacterColor;
        private static Color _frameEmptyColor;
        private static Color _nickGreyDarkBackgroundColor;
        private static string _nickGreyFormat;
        private static bool _isStaticInitialized;
        
        private List<System.IDisposable> _subscriptions = new List<System.IDisposable>();
        
        public void SetPlayerModel(RoomPlayerModel newPlayerModel)
        {
            // Disposing first keeps callbacks for a previous player from writing into this widget
            // after rebinding.
            ClearSubscriptions();
            
            playerModel = newPlayerModel;
            
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _frameCharacterColor = _colorLibrary.GetAssociatedColor("selectedTeamCharacterWidgetCharacter");
                _frameEmptyColor = _colorLibrary.GetAssociatedColor("selectedTeamCharacterWidgetEmpty");
                _nickGreyDarkBackgroundColor = _colorLibrary.GetAssociatedColor("nickGreyDarkBackground");
                // Builds a rich-text format that prints the part before '#' normally and the '#'
                // plus the part after it in the grey colour.
                _nickGreyFormat = "{0}<color=#" + Tools.ColorToHex(_nickGreyDarkBackgroundColor) + ">#{1}</color>";
            }
            
            var subscription = playerModel.characterTemplateId.Subscribe(characterTemplateId =>
            {
                if (!string.IsNullOrEmpty(characterTemplateId))
                {
                    frame.color = _frameCharacterColor;
                    var characterStaticModel = (CharacterStaticModel) _gameStaticModel.GetCharacter(characterTemplateId);
                    characterNameLabel.text = global::Language.Get(characterStaticModel.name, "CHARACTERS");
                    if (characterStaticModel.icon != null)
                    {
                        // showAsNeutral picks the "_circle_neutro_2x" sprite instead of
                        // "_circle_2x". When the icon name is null, the previous sprite stays.
                        if (showAsNeutral)
                        {
                            characterIcon.sprite =
                                _assetProvider.ProvideResourceByName<Sprite>(characterStaticModel.icon +
                                                                             "_circle_neutro_2x");
                        }
                        else
                        {
                            characterIcon.sprite =
                                _assetProvider.ProvideResourceByName<Sprite>(characterStaticModel.icon + "_circle_2x");
                        }
                    }

                    characterTypeIcon.gameObject.SetActive(true);
                    characterTypeIcon.sprite =
                        _assetProvider.ProvideResourceByName<Sprite>(characterStaticModel.GetTypeIconName());

                    if (loadingIconBackgroundObject != null)
                    {
                        loadingIconBackgroundObject.SetActive(false);
                    }
                }
                else
                {
                    // An empty or null template id means no character has been chosen yet. The
                    // slot gets the empty frame colour, a blank name, the placeholder circle, no
                    // type icon, and the loading background shown.
                    frame.color = _frameEmptyColor;
                    characterNameLabel.text = string.Empty;
                    characterIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("character_empty_circle_2x");
                    characterTypeIcon.gameObject.SetActive(false);

                    if (loadingIconBackgroundObject != null)
                    {
                        loadingIconBackgroundObject.SetActive(true);
                    }
                }
            });
            _subscriptions.Add(subscription);
            
            if(loadingIconTransform != null)
            {
                subscription = playerModel.lobbyStep.Subscribe(lobbyStep =>
                {
                    // Bots never show the loading icon. Other players show it until their lobby
                    // step reaches 5.
                    if (playerModel.isBot || lobbyStep >= 5)
                    {
                        loadingIconTransform.gameObject.SetActive(false);
                    }
                    else
                    {
                        loadingIconTransform.gameObject.SetActive(true);
                    }
                });
                _subscriptions.Add(subscription);
            }

            // The user name must contain '#'. For "Name#1234" the label shows "Name" followed by a
            // grey "#1234", and any text after a second '#' is dropped. With no '#', name[1]
            // throws.
            var name = playerModel.userName.Split('#');
            userNameLabel.text = string.Format(_nickGreyFormat, name[0], name[1]);
            
            partyIcon.gameObject.SetActive(false);
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            // Disposing here stops updates from a player model that is no longer shown.
            ClearSubscriptions();
            playerModel = null;
            gameObject.SetActive(false);
        }
        
        private void Update()
        {
            if(loadingIconTransform != null)
            {
                loadingIconTransform.Rotate(Vector3.forward * ROTATION_SPEED * Time.deltaTime);
            }
        }
        
        private void ClearSubscriptions()
        {
            for (var i = 0; i < _subscriptions.Count; i++)
            {
                var subscription = _subscriptions[i];
                // Each disposal ends one subscription. Clearing the list afterwards lets the next
                // SetPlayerModel start with none.
                subscription.Dispose();
            }
            _subscriptions.Clear();
        }
    }
}
