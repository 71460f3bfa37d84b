/*
 * A resource gain or spend, set once in the constructor and read-only afterwards. Its ToString
 * gives the log line.
 */
namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// An amount of a resource the player gained or spent, and on what.
    /// </summary>
    public class ResourceEvent
    {
        public enum EType
        {
            Addition,
            Subtraction
        }

        public EType Type { get; private set; }
        public string ItemType { get; private set; }
        public string ItemId { get; private set; }
        /// <summary>
        /// Amount is stored as given. The direction is held only in Type, not in the sign.
        /// </summary>
        public int Amount { get; private set; }
        public string ResourceId { get; private set; }

        public ResourceEvent(EType type, string itemType, string itemId, int amount, string resourceId)
        {
            Type = type;
            ItemType = itemType;
            ItemId = itemId;
            Amount = amount;
            ResourceId = resourceId;
        }

        public override string ToString()
        {
            // For example, Subtraction of 50 gems for a chest named gold gives "resource
            // Subtraction 50 gems for chest gold".
            return "resource " + Type + " " + Amount + " " + ResourceId + " for " + ItemType + " " + ItemId;
        }
    }
}
