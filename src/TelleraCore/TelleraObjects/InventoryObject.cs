/*
 * Models a slot-limited inventory in which each entry is a stack of one item Key. It holds at most
 * 18 stacks of up to 10 units each. Items go in one unit at a time: a unit tops up the first stack
 * of that Key that is below 10, or else it starts a new one-unit stack. EnoughSpaceInInventory
 * runs the same add against a list of shallow copies, so a request can be tested before it changes
 * the real inventory.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraObjects
{
    public class InventoryObject
    {
        private const byte MaxSlots = 18;
        private const byte MaxItemStacks = 10;

        public List<Item> Inventory;

        public bool IsInventoryEmpty
        {
            get
            {
                return Inventory.Count <= 0;
            }
        }

        public bool IsInventoryFull
        {
            get
            {
                return Inventory.Count >= MaxSlots;
            }
        }

        public bool EnoughSpaceInInventory(Item item, int ammount)
        {
            if (IsInventoryFull)
            {
                return false;
            }
            if (IsInventoryEmpty)
            {
                return true;
            }
            // The copies are shallow, so the trial's Amount changes land on the copies and not on
            // the real stacks, and the Add calls land on the new list.
            var tempInv = Inventory.Select(inventoryItem => inventoryItem.ShallowCopy()).ToList();
            return AddItemToInventory(tempInv, item, ammount);
        }

        public void AddItemToInventory(Item item, int ammount)
        {
            AddItemToInventory(Inventory, item, ammount);
        }

        private bool AddItemToInventory(List<Item> inventory, Item item, int ammount)
        {
            var selectedItem = item.ShallowCopy();
            for (var i = 1; i <= ammount; i++)
            {
                if (IsInventoryEmpty)
                {
                    selectedItem.Amount = 1;
                    inventory.Add(selectedItem);
                    continue;
                }
                // Fails once all 18 slots are used, unless the unit tops up a stack of the item.
                if (inventory.Count >= MaxSlots && !inventory.Any(stack => stack.Key == selectedItem.Key && stack.Amount < MaxItemStacks))
                {
                    return false;
                }
                if (IsItemInInventory(inventory, selectedItem))
                {
                    var allStacksFull = true;
                    // Stacks are checked in list order. For example, with stacks of key A at 10
                    // and 4, the unit goes to the second stack, which becomes 5.
                    foreach (var stack in from inventoryItem in inventory.ToList()
                                       where inventoryItem.Key == selectedItem.Key
                                       select inventoryItem)
                    {
                        if (stack.Amount >= MaxItemStacks) continue;
                        stack.Amount++;
                        allStacksFull = false;
                        break;
                    }
                    // For example, two stacks of A both at 10 mean the unit opens a third stack of
                    // 1.
                    if (allStacksFull)
                    {
                        MakeNewItemStack(inventory, selectedItem);
                    }
                }
                else
                {
                    MakeNewItemStack(inventory, selectedItem);
                }
            }
            return true;
        }

        public bool IsItemInInventory(Item item)
        {
            return IsItemInInventory(Inventory, item);
        }

        /// <summary>
        /// Items match on Key alone, whatever their Amount.
        /// </summary>
        internal bool IsItemInInventory(List<Item> inventory, Item item)
        {
            foreach (var current in inventory)
            {
                if (item.Key == current.Key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each new stack is a copy of its own, so stacks made in one call are separate objects.
        /// </summary>
        private void MakeNewItemStack(List<Item> inventory, Item item)
        {
            var stack = item.ShallowCopy();
            stack.Amount = 1;
            inventory.Add(stack);
        }
    }
}
