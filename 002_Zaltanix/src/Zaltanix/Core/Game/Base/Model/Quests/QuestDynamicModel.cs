using System;
using UniRx;
using Zaltanix.Kernel;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// One quest of the player: its template, when it started, the value of each goal when it
    /// started (for LOCAL goals), and whether it is completed and claimed.
    /// </summary>
    public class QuestDynamicModel
    {
        public string id;
        public string template_id;
        public int start_time;
        public int[] goal_start_amount;
        public bool is_completed;
        public bool is_claimed;
        public float[] progress;
        public string[] visual_progress;

        private readonly ReactiveProperty<bool> _completed = new ReactiveProperty<bool>();
        private readonly ReactiveProperty<bool> _claimed = new ReactiveProperty<bool>();

        /// <summary>
        /// Tells the subscribers of this quest the completed and claimed values that the server's
        /// data has just set.
        /// </summary>
        public void InitSubscriptions(IMessageBusGlobalSubscriber messageBus)
        {
            _completed.Value = is_completed;
            _claimed.Value = is_claimed;
        }

        public IDisposable SubscribeToCompletion(Action<bool> onChange)
        {
            return _completed.Subscribe(onChange);
        }

        public IDisposable SubscribeToClaimed(Action<bool> onChange)
        {
            return _claimed.Subscribe(onChange);
        }
    }
}
