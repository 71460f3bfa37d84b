/*
 * Renders one Quest model into a Unity UI panel and holds subscriptions to the quest's claimed and
 * completion data while it is shown. Show fills the title, definition and reward text, asks the
 * injected QuestsSystem for the live progress of each check, and picks the background sprite by
 * completion state. Subscriptions are created on the first Show and released by Clean, and
 * _isSubscribed keeps the two paired so repeated Show calls never subscribe twice.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System;
using Zenject;
using Zaltanix.Kernel;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;

namespace Zaltanix.Tests.Quests
{
    public class QuestView : View<Quest>
    {
        [SerializeField] private Image       _backgroundImage;

        [SerializeField] private TextMeshProUGUI _titleLabel;
        [SerializeField] private TextMeshProUGUI _definitionLabel;
        [SerializeField] private TextMeshProUGUI _rewardsLabel;
        /// <summary>
        /// Indexed by check number, in step with _progressBar; a quest with more checks than either
        /// array has entries makes Show throw an IndexOutOfRangeException.
        /// </summary>
        [SerializeField] private TextMeshProUGUI[] _progressLabel;
        [SerializeField] private Slider[] _progressBar;

        [Header("Parameters")]
        [SerializeField] private Sprite _normalSprite;
        [SerializeField] private Sprite _completedSprite;

        [Inject] private QuestsSystem _questsSystem;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// Holds the handles returned by the model's subscribe calls, which Unsubscribe disposes
        /// and then empties; it is created lazily in Show.
        /// </summary>
        private List<IDisposable> _subscriptions;
        private bool _isSubscribed;

        protected override void Show(Quest model)
        {
            _titleLabel.text = model.Id;
            _definitionLabel.text = model.DefinitionKey;

            // Builds one line per reward, e.g. reward gold 100 gives " * gold 100" followed by a
            // newline; with no rewards the label is left blank.
            string temp = string.Empty;
            for(int i = 0; i < model.RewardsCount; ++i)
            {
                temp += string.Format(" * {0} {1}\n", model.GetResourceRewardId(i), model.GetResourceRewardAmount(i));
            }
            _rewardsLabel.text = temp;

            for (int i = 0; i < model.ChecksCount; ++i)
            {
                // Progress comes from the check's type, context, parameter and initial value
                // rather than from the view, so each Show reads the current value.
                int progress = _questsSystem.GetCurrentProgress(model.GetCheckType(i), model.GetContext(i), model.GetParameter(i), model.GetInitialValue(i));

                _progressLabel[i].text = string.Format("{0}/{1}", progress, model.GetTargetValue(i));
                // Fraction of the target, e.g. 3 of 5 gives 0.6; the float casts stop integer
                // division from rounding every value below the target down to 0.
                _progressBar[i].value = (float)progress / (float)model.GetTargetValue(i);

                _progressLabel[i].gameObject.SetActive(true);
                _progressBar[i].gameObject.SetActive(true);
            }

            // Hides bars and labels past the quest's check count, so ones left active by an
            // earlier quest with more checks do not stay visible.
            for (int i = model.ChecksCount; i < _progressBar.Length; ++i)
            {
                _progressBar[i].gameObject.SetActive(false);
            }

            for (int i = model.ChecksCount; i < _progressLabel.Length; ++i)
            {
                _progressLabel[i].gameObject.SetActive(false);
            }


            if (model.IsCompleted)
            {
                _backgroundImage.sprite = _completedSprite;
            }
            else
            {
                _backgroundImage.sprite = _normalSprite;
            }

            // Must exist before Subscribe adds handles to it.
            if (_subscriptions == null) _subscriptions = new List<IDisposable>();

            Subscribe();
        }

        public override void Clean()
        {
            Unsubscribe();
            base.Clean();
        }

        public void OnClick()
        {
            if (Model.IsClaimed) return;
        }
        

        private void Subscribe()
        {
            if (_isSubscribed) return;

            _subscriptions.Add(Model.Data.SubscribeToClaimed(OnClaimedValueChange));
            _subscriptions.Add(Model.Data.SubscribeToCompletion(OnCompletedValueChange));
            _isSubscribed = true;
        }

        private void Unsubscribe()
        {
            if (!_isSubscribed) return;

            foreach (IDisposable disposable in _subscriptions)
            {
                disposable.Dispose();
            }

            _subscriptions.Clear();
            _isSubscribed = false;
        }

        private void OnClaimedValueChange(bool claimed)
        {
            
        }

        private void OnCompletedValueChange(bool completed)
        {
            
        }
    }
}
