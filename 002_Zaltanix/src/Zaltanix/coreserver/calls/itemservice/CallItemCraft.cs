using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.itemservice
{
    /// <summary>
    /// Crafts an item of a template from the recipe's items in an inventory; a new stack takes
    /// the id the client chose.
    /// </summary>
    public class CallItemCraft : CallSessionBinded
    {
        public CallItemCraft()
        {
            command = "/ItemService/Craft";
        }

        [JsonIgnore]
        public string StaticId
        {
            set { AddParameter("static_id", value); }
        }

        [JsonIgnore]
        public string Inventory
        {
            set { AddParameter("inventory", value); }
        }

        [JsonIgnore]
        public string Id
        {
            set { AddParameter("id", value); }
        }

        public class Factory : CallCreator<CallItemCraft>
        {
        }
    }
}
