/*
 * Message-bus event carrying an upgrade scope from TYPE_UPGRADE and a list of ids. The constructor
 * stores both as given and keeps the caller's list reference, which may be null.
 */
using Zaltanix.Messaging;
using System.Collections.Generic;

namespace zaltanix.killshow
{
    public class EventUpgradeArsenalNumber : IMessageBusEvent
    {
        public enum TYPE_UPGRADE
        {
            LIST_ARSENAL,
            ALL_ARSENAL,
            LIST_CHARACTER,
            ALL_CHARACTER,
            ALL
        }

        public List<string> upgradeIds;
        public TYPE_UPGRADE type;

        public EventUpgradeArsenalNumber(TYPE_UPGRADE _type, List<string> _upgradeIds)
        {
            type = _type;
            upgradeIds = _upgradeIds;
        }
    }
}
