/*
 * Builds the /ItemService/Remove request; the inventory, slot and quantity each become a request
 * parameter when assigned.
 */
using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.itemservice
{
    /// <summary>
    /// Takes a quantity from the stack of a slot.
    /// </summary>
    public class CallItemRemove : CallSessionBinded
    {
        public CallItemRemove()
        {
            command = "/ItemService/Remove";
        }

        [JsonIgnore]
        public string Inventory
        {
            set { AddParameter("inventory", value); }
        }

        [JsonIgnore]
        public int Slot
        {
            set { AddParameter("slot", value); }
        }

        /// <summary>
        /// JsonIgnore keeps these write-only values out of the reply's deserialization, so only the
        /// request parameters carry them.
        /// </summary>
        [JsonIgnore]
        public int Quantity
        {
            set { AddParameter("quantity", value); }
        }

        public class Factory : CallCreator<CallItemRemove>
        {
        }
    }
}
