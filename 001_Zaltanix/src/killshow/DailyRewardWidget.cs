/*
 * Displays one day of a daily reward track. Initialize keeps the player's quest instance, which
 * may be null, along with the static definition, the row index and the claim callback, then
 * Refresh draws the row. With a quest, the completed and claimed flags choose the check icon and
 * the availability particles, and the reward is read from the quest's own template. Without one,
 * the row uses the static definition passed in and shows the complete check icon. The reward shown
 * is the token reward when one is named, and the first resource reward otherwise.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using UnityEngine;
using TMPro;
using Color = UnityEngine.Color;
using zaltanix.corebase.user;
using System;
using zaltanix.resources;
using Zaltanix.Core.Game.Base.Systems;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class DailyRewardWidget : MonoBehaviour
    {
        [Inject]
        protected ColorLibrary _colorLibrary;

        [Inject]
        protected QuestsSystem _questsSystem;

        [Inject]
        IAssetProvider _assetProvider;

        [Inject(Id = "localplayer")]
        UserModel _userModel;

        [Inject]
        GameStaticModel _gameStaticModel;

        public TextMeshProUGUI dayLabel;
        public TextMeshProUGUI quantityLabel;
        public Image rewardIcon;

        public Image checkIcon;


        public ParticleSystem FX_onClick;
        public ParticleSystem FX_available;

        Quest quest;
        /// <summary>
        /// Read only when quest is null, as the source for the empty row's labels.
        /// </summary>
        QuestStaticModel questStatic;
        Action<Quest, int> claimCallback;

        GachaViewStaticModel gachaView;

        private string checkCompleteIconName = "icon_mission_complete";
        private string checkIncompleteIconName = "icon_mission_incomplete";

        private int widgetIndex;

        /// <summary>
        /// The callback is optional. With null, a valid click still plays the click effect but
        /// forwards nothing.
        /// </summary>
        public void Initialize(Quest _quest, int _widgetIndex, QuestStaticModel _questStatic, Action<Quest, int> _claimCallback = null)
        {
            widgetIndex = _widgetIndex;

            claimCallback = _claimCallback;
            questStatic = _questStatic;
            quest = _quest;

            Refresh();
        }

        public void OnClaimClick()
        {
            // A missing quest is also ignored here, so rows drawn from the static definition alone
            // cannot be claimed.
            if (quest == null || quest.Data.is_claimed || !quest.Data.is_completed)
            {
                return;
            }

            if (FX_onClick != null)
            {
                FX_onClick.Play();
            }

            if (claimCallback != null)
            {
                claimCallback(quest, widgetIndex);
            }
        }

        /// <summary>
        /// A row without a quest shows the complete check and no particles, and takes its reward
        /// and day label from questStatic.
        /// </summary>
        private void SetEmpty()
        {
            string spriteName = checkCompleteIconName;
            checkIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(spriteName);

            if (FX_available != null)
            {
                FX_available.Stop();
            }

            SetInfo(questStatic);
        }

        private void Refresh()
        {
            if (quest == null)
            {
                SetEmpty();
                return;
            }

            CheckQuest();
        }

        /// <summary>
        /// Reads only the first resource reward. When either array is null, the resource is empty
        /// and the method returns, leaving the icon and label as they were. The icon name comes
        /// from the resource's static model.
        /// </summary>
        private void CheckResources(QuestStaticModel _template)
        {
            // Resource values are read only when the resource reward arrays are non-null.
            string resource = _template.reward_resource != null ? _template.reward_resource[0] : string.Empty;
            int _rewardQuantitytoBonus = _template.reward_amount != null ? _template.reward_amount[0] : 0;
            if (string.IsNullOrEmpty(resource) || resource.Equals("none"))
            {
                return;
            }

            ResourceStaticModel _staticModel = _gameStaticModel.GetResource(resource);
            rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(_staticModel.icon);
            rewardIcon.color = Color.white;
            quantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated();
        }

        private void CheckQuest()
        {
            if (quest == null)
            {
                return;
            }

            bool questCompleted = quest.Data.is_completed;
            bool questClaimed = quest.Data.is_claimed;

            if (FX_available != null)
            {
                if (questCompleted && !questClaimed)
                {
                    FX_available.Play();
                }
                else
                {
                    FX_available.Stop();
                }
            }

            // Here the check turns complete only after the quest is both completed and claimed. A
            // completed, unclaimed day keeps the incomplete icon while its particles play.
            string spriteName = questCompleted && questClaimed ? checkCompleteIconName: checkIncompleteIconName;
            checkIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(spriteName);

            SetInfo(quest.Template);
        }

        /// <summary>
        /// Token rewards and resource rewards both write to the same icon and label, so whichever
        /// branch runs last decides what is shown.
        /// </summary>
        private void SetInfo(QuestStaticModel _template)
        {
            // The day label is the localized template id from the QUESTS table.
            dayLabel.text = Language.Get(_template.id, "QUESTS");

            string resource = _template.token_reward != null ? _template.token_reward[0] : string.Empty;
            int _rewardQuantitytoBonus = _template.token_reward != null ? _template.token_amount[0] : 0;
            if (string.IsNullOrEmpty(resource) || resource.Equals("none"))
            {
                CheckResources(_template);
                return;
            }
            // The token name is parsed case-sensitively, and a name not in TOKEN_TYPE throws.
            // Values outside the four cases leave the icon and label untouched.
            switch ((TOKEN_TYPE)Enum.Parse(typeof(TOKEN_TYPE), resource))
            {
                case TOKEN_TYPE.BRL:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
                    rewardIcon.color = Color.white;
                    quantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated();
                    break;

                case TOKEN_TYPE.RARE:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
                    rewardIcon.color = _colorLibrary.GetAssociatedColor("arsenalFrameRare");
                    quantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated() + " " + Language.Get("AR_RARE_PLURAL", "ARSENAL");
                    break;

                case TOKEN_TYPE.EPIC:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
                    rewardIcon.color = _colorLibrary.GetAssociatedColor("arsenalFrameEpic");
                    quantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated() + " " + Language.Get("AR_EPIC_PLURAL", "ARSENAL");
                    break;

                case TOKEN_TYPE.HERO:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_main_button_heroes");
                    rewardIcon.color = Color.white;
                    quantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated() + " " + Language.Get("CHARACTER_PLURAL", "CHARACTERS");
                    break;
            }
        }
    }
}
