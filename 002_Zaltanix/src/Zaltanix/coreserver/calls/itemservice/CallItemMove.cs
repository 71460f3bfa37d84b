using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.itemservice
{
    /// <summary>
    /// Moves the item of a slot into an empty slot of the same inventory or another.
    /// </summary>
    public class CallItemMove : CallSessionBinded
    {
        public CallItemMove()
        {
            command = "/ItemService/Move";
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

        [JsonIgnore]
        public string ToInventory
        {
            set { AddParameter("to_inventory", value); }
        }

        [JsonIgnore]
        public int ToSlot
        {
            set { AddParameter("to_slot", value); }
        }

        public class Factory : CallCreator<CallItemMove>
        {
        }
    }
}
