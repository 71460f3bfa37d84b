using Zaltanix.Messaging;

namespace zaltanix.killshow
{
    /// <summary>
    /// A badge (an achievement without steps) the player has earned, by name: reaching an arena
    /// earns the arena's.
    /// </summary>
    public class BadgeNoIncremental : IMessageBusEvent
    {
        public string name;

        public BadgeNoIncremental(string name)
        {
            this.name = name;
        }
    }
}
