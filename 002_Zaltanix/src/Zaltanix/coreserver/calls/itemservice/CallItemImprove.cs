/*
 * Builds the /ItemService/Improve request for one item of one inventory; each setter hands its
 * value to AddParameter when it is assigned, so both are set before the call is sent.
 */
using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.itemservice
{
    /// <summary>
    /// Raises an item of an inventory one level.
    /// </summary>
    public class CallItemImprove : CallSessionBinded
    {
        public CallItemImprove()
        {
            command = "/ItemService/Improve";
        }

        [JsonIgnore]
        public string Item
        {
            set { AddParameter("item", value); }
        }

        [JsonIgnore]
        public string Inventory
        {
            set { AddParameter("inventory", value); }
        }

        public class Factory : CallCreator<CallItemImprove>
        {
        }
    }
}
