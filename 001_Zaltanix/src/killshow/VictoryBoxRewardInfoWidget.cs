/*
 * Shows the chest that a quest rewards, with the chest's name and picture, a frame colored as
 * pending or claimed, and a claim icon when claimed. Callers set the quest model and the claimed
 * flag before Show, which looks up the chest by the quest's reward_chest. HideContainer keeps the
 * widget active but hides its contents, while Hide deactivates the whole object, and both drop the
 * model.
 */
using zaltanix.corebase;
using zaltanix.injection;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class VictoryBoxRewardInfoWidget : MonoBehaviour
    {
        public GameObject container;
        
        public Image frame;
        public TextMeshProUGUI boxNameLabel;
        public Image illustration;
        public GameObject claimIconObject;
        public IconLabelWidget[] rewardWidgets;
        
        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private GameStaticModel _gameStaticModel;
        
        /// <summary>
        /// Static, so the first widget shown reads both frame colors once, and every widget shares
        /// them.
        /// </summary>
        private static Color _pendingColor;
        private static Color _claimedColor;
        
        private static bool _isStaticInitialized;
        
        public QuestStaticModel model { get; private set; }
        public bool isClaimed { get; private set; }
        
        public void SetModel(QuestStaticModel newModel)
        {
            model = newModel;
        }
        
        public void SetIsClaimed(bool newIsClaimed)
        {
            this.isClaimed = newIsClaimed;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            container.SetActive(true);
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _pendingColor = _colorLibrary.GetAssociatedColor("victoryBoxRewardInfoWidgetPending");
                _claimedColor = _colorLibrary.GetAssociatedColor("victoryBoxRewardInfoWidgetClaimed");
            }
            if (isClaimed)
            {
                frame.color = _claimedColor;
                claimIconObject.SetActive(true);
            }
            else
            {
                frame.color = _pendingColor;
                claimIconObject.SetActive(false);
            }
            
            // model must be set here. Hide and HideContainer clear it, so SetModel has to be
            // called again before each Show.
            var chestStaticModel = _gameStaticModel.GetChest(model.reward_chest);
            boxNameLabel.text = chestStaticModel.name;
            illustration.sprite = _assetProvider.ProvideResourceByName<Sprite>(chestStaticModel.icon);
        }
        
        public void HideContainer()
        {
            model = null;
            gameObject.SetActive(true);
            container.SetActive(false);
        }
        
        public void Hide()
        {
            model = null;
            gameObject.SetActive(false);
        }
    }
}
