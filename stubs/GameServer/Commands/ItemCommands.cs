// Stand-in for the game server: the player's items and inventories. An item moves only into an
// empty slot; a swap needs an item in its first slot; a removal takes at most the stack; an item
// rises up to its template's max_level; crafting takes the whole recipe from the inventory's
// stacks in slot order and needs room for the crafted item, on a stack of its template or in an
// empty slot, before anything is taken.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class ItemCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["ItemService/Move"] = Move;
            commands["ItemService/Swap"] = Swap;
            commands["ItemService/Remove"] = Remove;
            commands["ItemService/Improve"] = Improve;
            commands["ItemService/Craft"] = Craft;
        }

        private static Dictionary<string, object> Move(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            PlayerData.Inventory from = Inventory(player, request.Get("inventory"));
            int fromSlot = Slot(from, request.Get("slot"), true);
            PlayerData.Inventory to = Inventory(player, request.Get("to_inventory"));
            int toSlot = Slot(to, request.Get("to_slot"), false);
            if (to.slots[toSlot] != null)
            {
                throw new CallError(ECallServerError.InventoryInvalidSlot);
            }
            to.slots[toSlot] = from.slots[fromSlot];
            from.slots[fromSlot] = null;
            return new Dictionary<string, object>();
        }

        private static Dictionary<string, object> Swap(Request request)
        {
            PlayerData.Inventory inventory = Inventory(GameDataCommands.Player(request), request.Get("inventory"));
            int slot = Slot(inventory, request.Get("slot"), true);
            int other = Slot(inventory, request.Get("other_slot"), false);
            string itemId = inventory.slots[slot];
            inventory.slots[slot] = inventory.slots[other];
            inventory.slots[other] = itemId;
            return new Dictionary<string, object>();
        }

        private static Dictionary<string, object> Remove(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            PlayerData.Inventory inventory = Inventory(player, request.Get("inventory"));
            int slot = Slot(inventory, request.Get("slot"), true);
            int quantity = int.Parse(request.Get("quantity"));
            if (quantity <= 0 || quantity > player.items[inventory.slots[slot]].quantity)
            {
                throw new CallError(ECallServerError.ItemsNoQuantity);
            }
            Take(player, inventory, slot, quantity);
            return new Dictionary<string, object>();
        }

        private static Dictionary<string, object> Improve(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            PlayerData.Inventory inventory;
            PlayerData.Item item;
            player.inventories.TryGetValue(request.Get("inventory"), out inventory);
            if (!player.items.TryGetValue(request.Get("item"), out item) || inventory == null || !inventory.slots.Contains(item.id))
            {
                throw new CallError(ECallServerError.ItemsInvalidInstanceId);
            }
            if (item.level >= request.State.Static.items[item.templateId].max_level)
            {
                throw new CallError(ECallServerError.ItemsNotUpgradable);
            }
            item.level++;
            return new Dictionary<string, object>();
        }

        private static Dictionary<string, object> Craft(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            StaticData.Item template;
            if (!request.State.Static.items.TryGetValue(request.Get("static_id"), out template))
            {
                throw new CallError(ECallServerError.ItemsInvalidTemplateId);
            }
            PlayerData.Inventory inventory = Inventory(player, request.Get("inventory"));
            if (template.craft_items.Length == 0)
            {
                throw new CallError(ECallServerError.ItemsInvalidOperation);
            }
            for (int i = 0; i < template.craft_items.Length; i++)
            {
                int held = inventory.slots.Where(id => id != null && player.items[id].templateId == template.craft_items[i]).Sum(id => player.items[id].quantity);
                if (held < template.craft_amounts[i])
                {
                    throw new CallError(ECallServerError.ItemsCraftingInsufficientItems);
                }
            }
            int stack = Array.FindIndex(inventory.slots, id => id != null && player.items[id].templateId == template.id && player.items[id].quantity < template.max_stack);
            int empty = Array.IndexOf(inventory.slots, null);
            if (stack < 0 && empty < 0)
            {
                throw new CallError(ECallServerError.InventoryFull);
            }
            string newId = request.Get("id");
            if (stack < 0 && player.items.ContainsKey(newId))
            {
                throw new CallError(ECallServerError.ItemsInvalidInstanceId);
            }

            for (int i = 0; i < template.craft_items.Length; i++)
            {
                int missing = template.craft_amounts[i];
                for (int slot = 0; slot < inventory.slots.Length && missing > 0; slot++)
                {
                    string id = inventory.slots[slot];
                    if (id != null && player.items[id].templateId == template.craft_items[i])
                    {
                        int taken = Math.Min(missing, player.items[id].quantity);
                        Take(player, inventory, slot, taken);
                        missing -= taken;
                    }
                }
            }
            if (stack >= 0)
            {
                player.items[inventory.slots[stack]].quantity++;
            }
            else
            {
                player.items[newId] = new PlayerData.Item { id = newId, templateId = template.id };
                inventory.slots[empty] = newId;
            }
            return new Dictionary<string, object>();
        }

        private static PlayerData.Inventory Inventory(PlayerData player, string id)
        {
            PlayerData.Inventory inventory;
            if (!player.inventories.TryGetValue(id, out inventory))
            {
                throw new CallError(ECallServerError.InventoryInvalidInstanceId);
            }
            return inventory;
        }

        private static int Slot(PlayerData.Inventory inventory, string value, bool mustHoldItem)
        {
            int slot = int.Parse(value);
            if (slot < 0 || slot >= inventory.slots.Length)
            {
                throw new CallError(ECallServerError.InventoryInvalidSlot);
            }
            if (mustHoldItem && inventory.slots[slot] == null)
            {
                throw new CallError(ECallServerError.ItemsSourceItemNotFound);
            }
            return slot;
        }

        private static void Take(PlayerData player, PlayerData.Inventory inventory, int slot, int quantity)
        {
            PlayerData.Item item = player.items[inventory.slots[slot]];
            item.quantity -= quantity;
            if (item.quantity == 0)
            {
                player.items.Remove(item.id);
                inventory.slots[slot] = null;
            }
        }
    }
}
