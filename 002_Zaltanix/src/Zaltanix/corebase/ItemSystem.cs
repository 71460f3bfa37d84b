/*
 * Edits the local player's inventories and items in place, then reports the same edit to the
 * server. Each public operation checks everything it needs first, mostly through CheckSlot and
 * InRange, and returns before touching data if a check fails. After the edit it calls Send, which
 * takes a call from CallFactory, fills it and fires it. A failed call only publishes
 * SyncErrorEvent; nothing here undoes the local edit. An emptied stack leaves its slot, the
 * player's data and the item warehouse together in TakeFromStack, and a newly crafted item is
 * added to all three.
 */
using System;
using System.Linq;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Server.Engine;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.itemservice;
using Zenject;

namespace zaltanix.corebase
{
    /// <summary>
    /// Changes the local player's items and inventories at once, then has the server make the
    /// same change; a call the server refuses publishes SyncErrorEvent. Each operation answers
    /// ItemsNone, or the error code that refused it with nothing changed.
    /// </summary>
    public class ItemSystem
    {
        /// <summary>
        /// Inventory slots hold item ids, and these are resolved through this warehouse.
        /// </summary>
        [Inject] private IWarehouse<Item> _items;
        [Inject] private IWarehouse<Inventory> _inventories;
        /// <summary>
        /// New items are added to this local player data and emptied ones removed, in step with
        /// _items.
        /// </summary>
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private IGameStaticModel _gameStaticModel;
        /// <summary>
        /// Supplies the Item instance for a newly crafted item.
        /// </summary>
        [Inject] private DiContainer _container;
        [Inject] private CallFactory _callFactory;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// Moves the item of one slot into an empty slot, of the same inventory or another.
        /// </summary>
        public int Move(string fromInventoryId, int fromSlot, string toInventoryId, int toSlot)
        {
            Inventory from = _inventories.Find(fromInventoryId);
            Inventory to = _inventories.Find(toInventoryId);
            // The target is checked only when the source passes, so the source's error is reported
            // first.
            int error = CheckSlot(from, fromSlot, true);
            if (error == (int)ECallServerError.ItemsNone)
            {
                error = CheckSlot(to, toSlot, false);
            }
            if (error != (int)ECallServerError.ItemsNone)
            {
                return error;
            }
            // CheckSlot needs the source to hold an item and the target to be empty, so the two
            // can never be the same slot, even within one inventory; the copy must come before the
            // clear.
            to.Data.slots[toSlot] = from.Data.slots[fromSlot];
            from.Data.slots[fromSlot] = null;
            Send<CallItemMove>(call =>
            {
                call.Inventory = fromInventoryId;
                call.Slot = fromSlot;
                call.ToInventory = toInventoryId;
                call.ToSlot = toSlot;
            });
            return error;
        }

        /// <summary>
        /// Exchanges the contents of two slots of one inventory; the second may be empty.
        /// </summary>
        public int Swap(string inventoryId, int slot, int otherSlot)
        {
            Inventory inventory = _inventories.Find(inventoryId);
            int error = CheckSlot(inventory, slot, true);
            // The other slot only has to be in range; it may be empty, or equal to slot, which
            // leaves the array unchanged but still sends the call.
            if (error == (int)ECallServerError.ItemsNone && !InRange(inventory, otherSlot))
            {
                error = (int)ECallServerError.InventoryInvalidSlot;
            }
            if (error != (int)ECallServerError.ItemsNone)
            {
                return error;
            }
            // This is the inventory's own array, so the writes below change the inventory
            // directly.
            string[] slots = inventory.Data.slots;
            string itemId = slots[slot];
            slots[slot] = slots[otherSlot];
            slots[otherSlot] = itemId;
            Send<CallItemSwap>(call =>
            {
                call.Inventory = inventoryId;
                call.Slot = slot;
                call.OtherSlot = otherSlot;
            });
            return error;
        }

        /// <summary>
        /// Takes quantity from the stack of a slot; a stack left empty is gone.
        /// </summary>
        public int Remove(string inventoryId, int slot, int quantity)
        {
            Inventory inventory = _inventories.Find(inventoryId);
            int error = CheckSlot(inventory, slot, true);
            if (error != (int)ECallServerError.ItemsNone)
            {
                return error;
            }
            Item item = inventory.GetItemBySlotPosition(slot);
            // Quantity must be from 1 to the stack size: with a stack of 5, removing 5 empties and
            // deletes the item, while 6 or 0 is refused.
            if (quantity <= 0 || quantity > item.Quantity)
            {
                return (int)ECallServerError.ItemsNoQuantity;
            }
            TakeFromStack(inventory, slot, item, quantity);
            Send<CallItemRemove>(call =>
            {
                call.Inventory = inventoryId;
                call.Slot = slot;
                call.Quantity = quantity;
            });
            return error;
        }

        /// <summary>
        /// Raises the item one level, up to its template's max_level.
        /// </summary>
        public int ImproveItem(string itemId, Inventory inventory)
        {
            Item item = _items.Find(itemId);
            // The item must sit in a slot of this very inventory, not merely exist.
            if (item == null || inventory == null || !inventory.Data.slots.Contains(itemId))
            {
                return (int)ECallServerError.ItemsInvalidInstanceId;
            }
            // With max_level 3, level 2 becomes 3, and level 3 is refused.
            if (item.Level >= item.Template.max_level)
            {
                return (int)ECallServerError.ItemsNotUpgradable;
            }
            item.Data.level++;
            Send<CallItemImprove>(call =>
            {
                call.Item = itemId;
                call.Inventory = inventory.Id;
            });
            return (int)ECallServerError.ItemsNone;
        }

        /// <summary>
        /// Takes the template's recipe from the inventory's stacks, in slot order, and puts one
        /// crafted item on a stack of its template with room, else in the first empty slot. The
        /// inventory must hold the whole recipe and have that room before anything is taken.
        /// </summary>
        public int CraftItem(string templateId, Inventory inventory)
        {
            ItemStaticModel template = _gameStaticModel.GetItem(templateId);
            if (template == null)
            {
                return (int)ECallServerError.ItemsInvalidTemplateId;
            }
            if (inventory == null)
            {
                return (int)ECallServerError.InventoryInvalidInstanceId;
            }
            if (template.craft_items.Length == 0)
            {
                return (int)ECallServerError.ItemsInvalidOperation;
            }
            // Every ingredient is counted before any is taken, so a short recipe changes nothing;
            // craft_amounts needs an entry for each index of craft_items.
            for (int i = 0; i < template.craft_items.Length; i++)
            {
                if (CountInInventory(inventory, template.craft_items[i]) < template.craft_amounts[i])
                {
                    return (int)ECallServerError.ItemsCraftingInsufficientItems;
                }
            }
            // Room is chosen before ingredients are taken, so a slot the recipe empties is never
            // used, and an existing stack with room wins over an empty slot.
            int stackSlot = FindSlot(inventory, slot => slot != null && _items.Find(slot).TemplateId == templateId && _items.Find(slot).Quantity < template.max_stack);
            int emptySlot = FindSlot(inventory, slot => slot == null);
            if (stackSlot < 0 && emptySlot < 0)
            {
                return (int)ECallServerError.InventoryFull;
            }

            // Ingredients come from the lowest slots first: for 5 of an ingredient with stacks of
            // 3 in slot 0 and 4 in slot 2, slot 0 is emptied and removed, and slot 2 keeps 2.
            for (int i = 0; i < template.craft_items.Length; i++)
            {
                int missing = template.craft_amounts[i];
                for (int slot = 0; slot < inventory.Size && missing > 0; slot++)
                {
                    Item item = inventory.GetItemBySlotPosition(slot);
                    if (item != null && item.TemplateId == template.craft_items[i])
                    {
                        int taken = Math.Min(missing, item.Quantity);
                        TakeFromStack(inventory, slot, item, taken);
                        missing -= taken;
                    }
                }
            }

            // The id is made and sent in both cases, though when the item is stacked no item
            // receives it.
            string newId = NewItemId(templateId);
            if (stackSlot >= 0)
            {
                _items.Find(inventory.Data.slots[stackSlot]).Data.quantity++;
            }
            else
            {
                // Quantity and level start at 1 from ItemDynamicModel's defaults.
                var data = new ItemDynamicModel { id = newId, templateId = templateId };
                _gameDynamicModel.SetItem(data.id, data);
                var item = _container.Resolve<Item>();
                item.Init(template, data);
                // Registering it lets the slot id resolve through GetItemBySlotPosition.
                _items.RegisterAndResolve(data.id, item);
                inventory.Data.slots[emptySlot] = data.id;
            }
            Send<CallItemCraft>(call =>
            {
                call.StaticId = templateId;
                call.Inventory = inventory.Id;
                call.Id = newId;
            });
            return (int)ECallServerError.ItemsNone;
        }

        /// <summary>
        /// Checks in this order: a null inventory, then range, then that the slot holds an item
        /// (source) or is empty (target). A source counts as empty when GetItemBySlotPosition
        /// yields null, while a target is judged only by its raw id.
        /// </summary>
        private int CheckSlot(Inventory inventory, int slot, bool mustHoldItem)
        {
            if (inventory == null)
            {
                return (int)ECallServerError.InventoryInvalidInstanceId;
            }
            if (!InRange(inventory, slot))
            {
                return (int)ECallServerError.InventoryInvalidSlot;
            }
            if (mustHoldItem && inventory.GetItemBySlotPosition(slot) == null)
            {
                return (int)ECallServerError.ItemsSourceItemNotFound;
            }
            if (!mustHoldItem && inventory.Data.slots[slot] != null)
            {
                return (int)ECallServerError.InventoryInvalidSlot;
            }
            return (int)ECallServerError.ItemsNone;
        }

        /// <summary>
        /// For Size 4, slots 0 to 3 are valid.
        /// </summary>
        private static bool InRange(Inventory inventory, int slot)
        {
            return slot >= 0 && slot < inventory.Size;
        }

        /// <summary>
        /// Adds up every stack of the template across the inventory: stacks of 3 and 4 give 7.
        /// </summary>
        private int CountInInventory(Inventory inventory, string templateId)
        {
            int count = 0;
            for (int slot = 0; slot < inventory.Size; slot++)
            {
                Item item = inventory.GetItemBySlotPosition(slot);
                if (item != null && item.TemplateId == templateId)
                {
                    count += item.Quantity;
                }
            }
            return count;
        }

        /// <summary>
        /// Index of the first matching slot, or -1 when none matches, as Array.FindIndex returns.
        /// </summary>
        private static int FindSlot(Inventory inventory, Func<string, bool> match)
        {
            return Array.FindIndex(inventory.Data.slots, slot => match(slot));
        }

        /// <summary>
        /// Callers make sure quantity is at most the stack size. At zero the item leaves the slot,
        /// the player's data and the warehouse, so NewItemId may reuse its id.
        /// </summary>
        private void TakeFromStack(Inventory inventory, int slot, Item item, int quantity)
        {
            item.Data.quantity -= quantity;
            if (item.Quantity == 0)
            {
                inventory.Data.slots[slot] = null;
                _gameDynamicModel.RemoveItem(item.Id);
                _items.Unregister(item.Id);
            }
        }

        /// <summary>
        /// The template's id and the first number that no item of the player has yet, as in ITEM_1.
        /// </summary>
        private string NewItemId(string templateId)
        {
            // If SWORD_1 and SWORD_2 exist this gives SWORD_3; after SWORD_1 is removed, SWORD_1
            // is given again.
            int number = 1;
            while (_gameDynamicModel.GetItem(templateId + "_" + number) != null)
            {
                number++;
            }
            return templateId + "_" + number;
        }

        /// <summary>
        /// The failure callback ignores its argument and only publishes SyncErrorEvent.
        /// </summary>
        private void Send<T>(Action<T> configure) where T : CallBase
        {
            T call = _callFactory.Create<T>();
            configure(call);
            call.Call(null, failed => _messageBus.Notify(new SyncErrorEvent()));
        }
    }
}
