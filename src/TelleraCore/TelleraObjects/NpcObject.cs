/*
 * Gives an animated sprite gold and a flat item list for a non-player character. Removing gold
 * stops at zero, while adding or setting gold has no bound. AddItemToInventory checks
 * EnoughSpaceInInventory and then stores one one-unit copy of the item; the amount is used only in
 * that space check. BuyItem and SellItem pair a gold change with an inventory change, and neither
 * checks the result of the other.
 */
using System.Collections.Generic;
using Tellera.GameFramework;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraObjects
{
    public class NpcObject : AnimatedSpriteObject
    {
        public TelleraMainGame TelleraGame;
        public string Name;
        /// <summary>
        /// The cap counts list entries, not units.
        /// </summary>
        protected int MaxInventorySpace = 100;
        public List<Item> ItemInventory = new List<Item>();

        public NpcObject(TelleraMainGame game) : base(game)
        {
            TelleraGame = game;
        }

        public int Gold { get; private set; }

        public void RemoveGold(int ammount)
        {
            // For example, Gold 30 minus 50 goes to -20 and is then clamped to 0.
            Gold -= ammount;
            if (Gold < 0)
                Gold = 0;
        }

        public void AddGold(int ammount)
        {
            Gold += ammount;
        }

        public void SetGold(int ammount)
        {
            Gold = ammount;
        }

        public void AddItemToInventory(Item item)
        {
            AddItemToInventory(item, 1);
        }

        public virtual void AddItemToInventory(Item item, int ammount)
        {
            AddItemToInventory(ItemInventory, item, ammount);
        }

        internal virtual bool AddItemToInventory(List<Item> inventory, Item item, int ammount)
        {
            if (!EnoughSpaceInInventory(item, ammount))
            {
                return false;
            }

            // The stored entry is a separate shallow copy with its button enabled, so later
            // changes to its Amount do not touch the caller's item.
            var tempItem = item.ShallowCopy();
            tempItem.EnableButton();
            tempItem.Amount = 1;
            inventory.Add(tempItem);
            return true;
        }

        public virtual bool EnoughSpaceInInventory(Item item)
        {
            return EnoughSpaceInInventory(item, 1);
        }

        public virtual bool EnoughSpaceInInventory(Item item, int ammount)
        {
            if (IsInventoryFull)
            {
                return false;
            }
            if (IsInventoryEmpty)
            {
                return true;
            }
            // An item whose Key is already held is refused, so adding through this path keeps at
            // most one entry per Key.
            if (IsItemInInventory(ItemInventory, item))
            {
                return false;
            }
            // For example, 99 entries plus an amount of 2 makes 101, which is over 100, so the
            // answer is false.
            if (ItemInventory.Count + ammount > MaxInventorySpace)
            {
                return false;
            }
            return true;
        }

        public bool IsItemInInventory(Item item)
        {
            return IsItemInInventory(ItemInventory, item);
        }

        internal static bool ItemMatches(Item item1, Item item2)
        {
            return item1.Key == item2.Key;
        }

        internal static bool IsItemInInventory(List<Item> inventory, Item item)
        {
            foreach (var inventoryItem in inventory)
            {
                if (ItemMatches(item, inventoryItem))
                {
                    return true;
                }
            }
            return false;
        }

        public void RemoveItemFromInventory(Item item)
        {
            RemoveItemFromInventory(item, 1);
        }

        public virtual void RemoveItemFromInventory(Item item, int ammount)
        {
            // Each pass removes one unit. If the given item still has units, that object is
            // reduced and dropped at zero. Otherwise the first entry in the list with the same Key
            // is reduced instead.
            for (var i = 0; i < ammount; i++)
            {
                if (item.Amount > 0)
                {
                    item.Amount--;
                    if (item.Amount <= 0)
                    {
                        ItemInventory.Remove(item);
                    }
                }
                else
                {
                    foreach (var inventoryItem in ItemInventory)
                    {
                        if (item.Key != inventoryItem.Key) continue;
                        inventoryItem.Amount--;
                        if (inventoryItem.Amount > 0)
                        {
                            break;
                        }
                        // The entry is removed inside the foreach, and the break right after stops
                        // the enumerator from running on the changed list.
                        ItemInventory.Remove(inventoryItem);
                        break;
                    }
                }
            }
        }

        public void ClearItemInventory()
        {
            ItemInventory.Clear();
        }

        public List<Item> GetItemInventory()
        {
            // This returns the live list, so callers that change it change the NPC's inventory.
            return ItemInventory;
        }

        public void SetItemInventory(List<Item> itemList)
        {
            // Clear empties the old list object itself, so any other holder of it, such as an
            // earlier GetItemInventory result, sees it empty. The NPC then shares the caller's
            // list.
            ItemInventory.Clear();
            ItemInventory = itemList;
        }

        /// <summary>
        /// Because of the &gt;, this is true only past the cap. At exactly 100 entries it is false,
        /// and the count check in EnoughSpaceInInventory handles that case.
        /// </summary>
        public bool IsInventoryFull { get { return ItemInventory.Count > MaxInventorySpace; } }
        public bool IsInventoryEmpty { get { return ItemInventory.Count <= 0; } }

        public bool HasEnoughGold(int value)
        {
            // Spending the exact balance is allowed. For example, Gold 50 and a value of 50 give
            // true.
            return Gold - value >= 0;
        }

        public void BuyItem(Item item, int itemBuyValue, int ammount)
        {
            // Gold comes off before the add and is not given back if the add is refused for lack
            // of space.
            RemoveGold(itemBuyValue);
            AddItemToInventory(item, ammount);
        }

        public void SellItem(TelleraMainGame game, int sellValue, Item item, int ammount)
        {
            AddGold(sellValue);
            // Gold is added before the items are taken out, and neither step checks that the item
            // is held.
            RemoveItemFromInventory(item, ammount);
        }
    }
}
