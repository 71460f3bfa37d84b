/*
 * Displays one quest as a row in a quest list. Initialize stores the quest, the row index and two
 * callbacks, then Refresh fills the row from the quest's runtime data and its template. A null
 * quest switches the row to its empty layout. Otherwise the completed and claimed flags choose the
 * check icon, whether the progress slider or the collect button is visible, and whether the
 * availability particles play. The reward area shows a token reward when the template names one,
 * and the template's resource rewards otherwise. Clicking claim passes the quest and row index to
 * the claim callback, and every tween reports its end through FinishTween.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;
using Color = UnityEngine.Color;

namespace zaltanix.killshow
{
    public class DailyQuestWidget : MonoBehaviour
    {
        /// <summary>
        /// Supplies the frame colors that tint rare and epic token rewards in SetInfo.
        /// </summary>
        [Inject]
        protected ColorLibrary _colorLibrary;

        [Inject]
        IAssetProvider _assetProvider;

        [Inject]
        GameStaticModel _gameStaticModel;

        public TextMeshProUGUI titleLabel;
        public TextMeshProUGUI descriptionLabel;
        public TextMeshProUGUI countLabel;
        public Slider slider;
        public Image checkIcon;
        public List<ResourceWidget> resources;

        public GameObject rewardTokenGO;
        public TextMeshProUGUI rewardQuantityLabel;
        public Image rewardIcon;

        public GameObject sliderGO;
        public GameObject collectGO;

        public GameObject ALL_WIDGET;
        /// <summary>
        /// Refresh and SetEmpty always set these two as opposites, so only the empty layout or the
        /// filled layout is visible.
        /// </summary>
        public GameObject EMPTY_WIDGET;
        public GameObject NORMAL_WIDGET;

        /// <summary>
        /// This one tween serves both directions: Disappear plays it forward and Appear plays it in
        /// reverse.
        /// </summary>
        public Zaltanix.Killshow.UI.Tweens.KillshowMoveTween dissapearTween;
        public Zaltanix.Killshow.UI.Tweens.KillshowMoveTween goUpTween;

        public ParticleSystem FX_onClick;
        public ParticleSystem FX_available;

        Quest quest;
        /// <summary>
        /// Receives the quest together with widgetIndex, so the owner knows which row was clicked.
        /// </summary>
        Action<Quest, int> claimCallback;

        private string checkCompleteIconName = "icon_mission_complete";
        private string checkIncompleteIconName = "icon_mission_incomplete";

        private int widgetIndex;

        /// <summary>
        /// Invoked by FinishTween when any of the three animations ends.
        /// </summary>
        private Action finishTweenCallback;

        /// <summary>
        /// The fields are assigned before Refresh because Refresh reads quest. The disappear
        /// tween's transform is moved back to local origin first, so a reused row starts from
        /// there. With _forceAppear set, the row then plays its appear animation.
        /// </summary>
        public void Initialize(Quest _quest, int _widgetIndex, Action _finishTweenCallback, Action<Quest, int> _claimCallback, bool _forceAppear)
        {
            finishTweenCallback = _finishTweenCallback;
            widgetIndex = _widgetIndex;
            claimCallback = _claimCallback;
            quest = _quest;

            if (dissapearTween != null)
            {
                dissapearTween.transform.localPosition = Vector3.zero;
            }

            Refresh();

            if (_forceAppear)
            {
                Appear();
            }
        }

        public void Appear()
        {
            if (dissapearTween != null)
            {
                // The finish callback is set before playing so that FinishTween runs once the
                // animation ends.
                dissapearTween.finishCallback = FinishTween;
                dissapearTween.PlayReverse();
            }
        }

        public void FinishTween()
        {
            if (finishTweenCallback != null)
            {
                finishTweenCallback();
            }
        }

        public void Disappear()
        {
            if (dissapearTween != null)
            {
                dissapearTween.finishCallback = FinishTween;
                dissapearTween.Play();
            }
        }

        /// <summary>
        /// GoUp ends through the same FinishTween as Appear and Disappear, so the finish callback
        /// alone does not tell the owner which animation finished.
        /// </summary>
        public void GoUp()
        {
            if (goUpTween != null)
            {
                goUpTween.finishCallback = FinishTween;
                goUpTween.Play();
            }
        }

        public void OnClaimClick()
        {
            // Only a completed quest that has not been claimed gets past this guard. Clicks in
            // every other state are ignored without feedback.
            if (quest.Data.is_claimed || !quest.Data.is_completed)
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
        /// Hides both the slider and the collect button and stops the particles, so the empty row
        /// shows no progress or claim state.
        /// </summary>
        private void SetEmpty()
        {
            if (FX_available != null)
            {
                FX_available.Stop();
            }

            EMPTY_WIDGET.SetActive(true);
            NORMAL_WIDGET.SetActive(false);
            sliderGO.SetActive(false);
            collectGO.SetActive(false);
        }

        private void Refresh()
        {
            if (quest == null)
            {
                SetEmpty();
                return;
            }

            EMPTY_WIDGET.SetActive(false);
            NORMAL_WIDGET.SetActive(true);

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

            // The three states map as follows. An incomplete quest shows the slider. A completed,
            // unclaimed quest shows the collect button. A completed, claimed quest shows neither.
            sliderGO.SetActive(!questCompleted);
            collectGO.SetActive(questCompleted && !questClaimed);

            // The check turns complete as soon as the quest is completed, whether or not it has
            // been claimed.
            string spriteName = questCompleted ? checkCompleteIconName : checkIncompleteIconName;
            checkIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(spriteName);

            // The goal value is read only when a goal value array exists. Quests without one
            // format their title and description with 0.
            int _goalValue = quest.Template.goal_value != null ? quest.Template.goal_value[0] : 0;

            // The localized text is used as a format string with the goal value as argument {0}.
            // With a goal value of 5, the {0} becomes "5".
            string _title = string.Format(Language.Get(quest.Template.id, "QUESTS"), _goalValue.ToString());
            string _description = string.Format(Language.Get(quest.Template.description, "QUESTS"), _goalValue.ToString());

            // Only the first entry of each progress array is read. The label shows the
            // preformatted text, and the slider takes the raw progress value.
            countLabel.text = quest.Data.visual_progress[0];
            float _progress = quest.Data.progress[0];
            slider.value = _progress;

            titleLabel.text = _title;
            descriptionLabel.text = _description;

            SetInfo(quest.Template);
        }

        /// <summary>
        /// Pairs reward_resource[i] with reward_amount[i] and fills only as many slots as the
        /// resources list holds. With 2 rewards and 4 slots, slots 0 and 1 are shown and slots 2
        /// and 3 are hidden. With 5 rewards and 4 slots, the fifth reward has no slot.
        /// </summary>
        private void CheckResources(QuestStaticModel _template)
        {
            int _resourcesGiven = quest.Template.reward_resource.Length;
            for (int i = 0; i < _resourcesGiven; i++)
            {
                string _resourceGiven = quest.Template.reward_resource[i];
                int _amountGiven = quest.Template.reward_amount[i];

                if (i < resources.Count)
                {
                    zaltanix.resources.ResourceStaticModel _staticModel = _gameStaticModel.GetResource(_resourceGiven);
                    resources[i].SetStaticModel(_staticModel);
                    resources[i].SetAmount(_amountGiven);
                    resources[i].Show();
                }
            }
            // The hiding loop starts at the reward count, so it touches only the slots left over
            // after filling.
            if (quest.Template.reward_resource.Length < resources.Count)
            {
                for (int i = _resourcesGiven; i < resources.Count; i++)
                {
                    resources[i].Hide();
                }
            }
        }

        /// <summary>
        /// The token area is hidden first and shown again only when a real token reward is found.
        /// Only the first entries of token_reward and token_amount are read. An empty value or
        /// "none" falls back to the resource rewards.
        /// </summary>
        private void SetInfo(QuestStaticModel _template)
        {
            rewardTokenGO.gameObject.SetActive(false);
            string resource = _template.token_reward != null ? _template.token_reward[0] : string.Empty;
            int _rewardQuantitytoBonus = _template.token_reward != null ? _template.token_amount[0] : 0;

            if (string.IsNullOrEmpty(resource) || resource.Equals("none"))
            {
                CheckResources(_template);
                return;
            }

            rewardTokenGO.gameObject.SetActive(true);
            // Resource slots are hidden while a token reward is shown, so the two kinds of reward
            // never appear together.
            for (int i = 0; i < resources.Count; i++)
            {
                resources[i].Hide();
            }
            // Enum.Parse matches the text to a TOKEN_TYPE name case-sensitively and throws for a
            // name that is not defined. A parsed value outside these four cases leaves the icon
            // and label unchanged.
            switch ((TOKEN_TYPE)Enum.Parse(typeof(TOKEN_TYPE), resource))
            {
                case TOKEN_TYPE.BRL:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
                    rewardIcon.color = Color.white;
                    rewardQuantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated();
                    break;

                // Rare and epic tokens share the token icon with BRL. They differ only by a frame
                // color from the color library and a localized plural word after the amount.
                case TOKEN_TYPE.RARE:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
                    rewardIcon.color = _colorLibrary.GetAssociatedColor("arsenalFrameRare");
                    rewardQuantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated() + " " + Language.Get("AR_RARE_PLURAL", "ARSENAL");
                    break;

                case TOKEN_TYPE.EPIC:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
                    rewardIcon.color = _colorLibrary.GetAssociatedColor("arsenalFrameEpic");
                    rewardQuantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated() + " " + Language.Get("AR_EPIC_PLURAL", "ARSENAL");
                    break;
                // Hero rewards use the heroes button icon in white, followed by a localized plural
                // character word.
                case TOKEN_TYPE.HERO:
                    rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_main_button_heroes");
                    rewardIcon.color = Color.white;
                    rewardQuantityLabel.text = _rewardQuantitytoBonus.ToDotSeparated() + " " + Language.Get("CHARACTER_PLURAL", "CHARACTERS");
                    break;
            }
        }
    }
}
