using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The local player's account, through the view the scene gives it.
    /// </summary>
    public class UserController : MonoBehaviour
    {
        public UserView InitialView;

        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

        private readonly List<ResourceSubscription> _subscriptions = new List<ResourceSubscription>();

        public UserView View
        {
            get { return InitialView; }
        }

        public string GetNick()
        {
            return View.Model.nick.Value;
        }

        public int GetElo()
        {
            return View.Model.elo.Value;
        }

        /// <summary>
        /// The amount of the resource in the player's data; 0 for none.
        /// </summary>
        public int GetResourceAmount(string resourceId)
        {
            PlayerDynamicModel player = _gameDynamicModel.GetPlayer(View.Model.id_user);
            int amount;
            return player != null && player.resources.TryGetValue(resourceId, out amount) ? amount : 0;
        }

        /// <summary>
        /// Changes the amount in the player's data here only; the server keeps its own count.
        /// </summary>
        public void AddResourceAmount(string resourceId, int amount)
        {
            PlayerDynamicModel player = _gameDynamicModel.GetPlayer(View.Model.id_user);
            if (player != null)
            {
                player.resources[resourceId] = GetResourceAmount(resourceId) + amount;
            }
        }

        /// <summary>
        /// Calls onChange with the resource's amount in the player's data now, and again each
        /// frame it has changed (here or by a server's reply), until unsubscribed.
        /// </summary>
        public IDisposable SubscribeLocal(string resourceId, Action<int> onChange)
        {
            var subscription = new ResourceSubscription(this, resourceId, onChange);
            _subscriptions.Add(subscription);
            subscription.Check();
            return subscription;
        }

        public void UnSubscribeLocal(IDisposable subscription)
        {
            subscription.Dispose();
        }

        private void Update()
        {
            foreach (ResourceSubscription subscription in _subscriptions.ToArray())
            {
                subscription.Check();
            }
        }

        private class ResourceSubscription : IDisposable
        {
            private readonly UserController _owner;
            private readonly string _resourceId;
            private readonly Action<int> _onChange;
            private int? _amount;

            public ResourceSubscription(UserController owner, string resourceId, Action<int> onChange)
            {
                _owner = owner;
                _resourceId = resourceId;
                _onChange = onChange;
            }

            public void Check()
            {
                int amount = _owner.GetResourceAmount(_resourceId);
                if (_amount != amount)
                {
                    _amount = amount;
                    _onChange(amount);
                }
            }

            public void Dispose()
            {
                _owner._subscriptions.Remove(this);
            }
        }
    }
}
