using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Core.Game.Base.Model.Inbox;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inbox;
using Zenject;

namespace Zaltanix.Core.Game.Base.Systems
{
    /// <summary>
    /// The local player's inbox, as the server sent it in the player's data. A claimed message
    /// leaves the inbox once the server has given its loot.
    /// </summary>
    public class CoreInBoxSystem
    {
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private CallFactory _callFactory;

        private Dictionary<string, Message> Messages
        {
            get
            {
                InBoxModel inbox = _gameDynamicModel.GetInbox();
                return inbox == null ? new Dictionary<string, Message>() : inbox.messages;
            }
        }

        public int GetMessageCount()
        {
            return Messages.Count;
        }

        public List<string> GetMessagesIds()
        {
            return Messages.Keys.ToList();
        }

        /// <summary>
        /// The ids from the message that expires first.
        /// </summary>
        public List<string> GetSortedMessagesIds()
        {
            return Messages.Values.OrderBy(message => message.expiration).Select(message => message.id).ToList();
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public Message GetMessage(string id)
        {
            Message message;
            Messages.TryGetValue(id, out message);
            return message;
        }

        public void Claim(string messageId, Action<CallInBoxClaim> onOk, Action<CallInBoxClaim> onFail)
        {
            var call = _callFactory.Create<CallInBoxClaim>();
            call.messageId = messageId;
            call.Call(callObject =>
            {
                Messages.Remove(messageId);
                onOk?.Invoke((CallInBoxClaim)callObject);
            }, callObject => onFail?.Invoke((CallInBoxClaim)callObject));
        }
    }
}
