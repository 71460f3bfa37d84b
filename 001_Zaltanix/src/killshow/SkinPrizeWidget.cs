/*
 * Shows one character won from a gacha, with its localized name, a rarity-colored frame and a
 * preview of the character placed in a reward slot of the camera widget. Callers set the index,
 * camera widget, prize and static model before Show. The index picks the reward base and transform
 * in the camera widget and also serves as the room player id. Show finds the first created
 * character in the warehouse, or builds one from the static model with a
 * CharacterDynamicModelFake. Any earlier preview is removed before a new one is made, and Hide
 * removes it and turns off its reward base.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using zaltanix.injection;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class SkinPrizeWidget : MonoBehaviour
    {
        public GameObject duplicateWidget;
        public TextMeshProUGUI duplicateLabel;
        public TextMeshProUGUI nameLabel;
        public Image rarityFrame;
        public TextMeshProUGUI rarityLabel;

        [Inject] private IAssetProvider _assetProvider;
        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private BattleController _battleController;
        [Inject] private CharacterFactory _characterFactory;
        [Inject] private CharacterWarehouse _characterWarehouse;

        /// <summary>
        /// Shared by all instances: the first widget to show reads the rarity colors from the color
        /// library once, and every widget reuses them.
        /// </summary>
        private static bool _isStaticInitialized;
        /// <summary>
        /// Indexed by rarity, so staticModel.rarity must be at least 0 and below the number of
        /// CharacterWidget color keys.
        /// </summary>
        private static Color[] _rarityNameFrameColors = new Color[CharacterWidget.rarityNameFrameColorKeys.Length];
        
        public GachaPrizesModel prize { get; private set; }
        public CharacterStaticModel staticModel { get; private set; }
        
        private int _index;
        private OpenGachaMenuCameraWidget _cameraWidget;
        private CharacterModel _model;
        private RoomPlayerModel _roomPlayerModel;
        private CharacterController _characterController;
        
        public void SetIndex(int newIndex)
        {
            _index = newIndex;
        }

        public void SetCameraWidget(OpenGachaMenuCameraWidget newCameraWidget)
        {
            _cameraWidget = newCameraWidget;
        }

        public void SetPrize(GachaPrizesModel newPrize)
        {
            prize = newPrize;
        }
        
        public void SetStaticModel(CharacterStaticModel newStaticModel)
        {
            staticModel = newStaticModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                for (var i = 0; i < CharacterWidget.rarityNameFrameColorKeys.Length; i++)
                {
                    _rarityNameFrameColors[i] = _colorLibrary.GetAssociatedColor(CharacterWidget.rarityNameFrameColorKeys[i]);
                }
            }
            
            // Each widget creates its room player model once and reuses it, and only the id
            // changes on each Show.
            if (_roomPlayerModel == null)
            {
                _roomPlayerModel = new RoomPlayerModel();
            }

            nameLabel.text = Language.Get(staticModel.name, "CHARACTERS");
            var rarity = staticModel.rarity;
            rarityFrame.color = _rarityNameFrameColors[rarity];

            _roomPlayerModel.roomPlayerId = _index;
            // Only the first created character id is used. With none, _model keeps whatever the
            // previous Show left.
            if (prize.characters_created != null && prize.characters_created.Length > 0)
            {
                var modelId = prize.characters_created[0];
                _model = _characterWarehouse.Find(modelId);
                if (_model == null)
                {
                    // The dynamic model's id is "s" plus the slot index, for example "s2" for slot
                    // 2.
                    var characterDynamicModel = new CharacterDynamicModelFake("s" + _index, staticModel.id);
                    _model = (CharacterModel)_characterFactory.Create(staticModel, characterDynamicModel);
                }
            }
            
            // Removing first keeps at most one preview per widget and turns off the old reward
            // base before it is turned on again.
            if (_characterController != null)
            {
                RemoveCharacterController();
            }

            var rewardBase = _cameraWidget.rewardBases[_index];
            rewardBase.SetActive(true);
            var rewardTransform = _cameraWidget.rewardTransforms[_index];
            _characterController = _battleController.CreatePreviewCharacter(_index, _model, _roomPlayerModel);
            // The preview is reparented under the slot's transform and reset to zero local
            // position, no rotation and unit scale, so it sits exactly on the slot.
            var rewardCharacterTransform = _characterController.entityController.realEntityTransform;
            rewardCharacterTransform.SetParent(rewardTransform);
            rewardCharacterTransform.localRotation = Quaternion.identity;
            rewardCharacterTransform.localScale = Vector3.one;
            rewardCharacterTransform.localPosition = Vector3.zero;
        }
        
        public void Hide()
        {
            if (_characterController != null)
            {
                RemoveCharacterController();
            }
            gameObject.SetActive(false);
            prize = null;
            _cameraWidget = null;
        }

        /// <summary>
        /// Reads _cameraWidget and _index, so it must run while _cameraWidget is still set, which
        /// is why Hide calls it before clearing that field.
        /// </summary>
        private void RemoveCharacterController()
        {
            _battleController.RemovePreviewCharacter(_characterController);
            _characterController = null;
            var previousRewardBase = _cameraWidget.rewardBases[_index];
            previousRewardBase.SetActive(false);
        }
    }
}
