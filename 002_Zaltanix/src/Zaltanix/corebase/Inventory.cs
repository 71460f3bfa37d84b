using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase
{
    /// <summary>
    /// An inventory of the player, whose slots hold items of the item warehouse.
    /// </summary>
    public class Inventory
    {
        private IWarehouse<Item> _items;

        public InventoryStaticModel Template { get; private set; }
        public InventoryDynamicModel Data { get; private set; }

        public void Init(InventoryStaticModel template, InventoryDynamicModel data, IWarehouse<Item> items, IGameDynamicModel gameDynamicModel)
        {
            Template = template;
            Data = data;
            _items = items;
        }

        public string Id
        {
            get { return Data.id; }
        }

        public int Size
        {
            get { return Data.slots.Length; }
        }

        /// <summary>
        /// Null for an empty slot or one past the end.
        /// </summary>
        public Item GetItemBySlotPosition(int slot)
        {
            if (slot < 0 || slot >= Data.slots.Length || Data.slots[slot] == null)
            {
                return null;
            }
            return _items.Find(Data.slots[slot]);
        }
    }
}
