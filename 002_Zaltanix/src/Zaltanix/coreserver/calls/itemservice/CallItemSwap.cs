/*
 * Builds the /ItemService/Swap request for two slots; unlike the move call it has no target
 * inventory, so both slots belong to the one inventory parameter.
 */
using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.itemservice
{
    /// <summary>
    /// Exchanges the contents of two slots of an inventory.
    /// </summary>
    public class CallItemSwap : CallSessionBinded
    {
        public CallItemSwap()
        {
            command = "/ItemService/Swap";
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
        /// Sent as other_slot; like Slot, the int goes to AddParameter unconverted.
        /// </summary>
        [JsonIgnore]
        public int OtherSlot
        {
            set { AddParameter("other_slot", value); }
        }

        public class Factory : CallCreator<CallItemSwap>
        {
        }
    }
}
