/*
 * Shows one crafting slot button per entry of CraftingManager.StoredCraftingItems, each tied to
 * its slot by IndexLocation, and reacts when a slot is tapped while an item is incoming.
 * Construction resets crafting, empties slots whose items are no longer in the inventory, then
 * builds the buttons, so the order matters. Depending on context, a tap fills or replaces a slot,
 * asks for an item to be chosen, or feeds the slot's item into the crafting pool. The first item
 * fed in swaps the lower buttons for a crafting stat bar.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;


namespace Tellera.TelleraCore.TelleraObjects.UI.Menus
{
    public class MultipleSelectionMenuCrafting : MultipleSelectionMenu
    {
        /// <summary>
        /// Set by the first item added to crafting, so the lower buttons are swapped for the stat
        /// bar only once.
        /// </summary>
        private bool _statBarShown;

        private readonly CraftingManager.CraftingContext _craftingContext;
   

        public MultipleSelectionMenuCrafting(TelleraMainGame game, CraftingManager.CraftingContext context) 
            : base(game, CraftingManager.IncomingItem)
        {
            _craftingContext = context;

            MarginY = 20;

            LowerButtonLeft.Text = "Clear";
            LowerButtonRight.Text = "Recipes";

            CraftingManager.ResetCrafting();
            CheckThatItemsAreStillInInventory();

            var textureCogs = game.Textures["IconCrafting"];

            ShowMenuDecorator(game, textureCogs, GameColours.Purple);
            ShowMenuItems(game);

            // Clear is offered only when some slot holds an item.
            if (CheckForAnyStoredItems())
            {
                ShowBothLowerButtons();
            }
            else
            {
                ShowLowerButtonRight();
            }

            _statBarShown = false;
        }

        

        private void ShowMenuItems(TelleraMainGame game)
        {
            var itemList = FindCraftingItems(game);

            AssignItemsToDisplay(itemList);
        }



        private static bool CheckForAnyStoredItems()
        {
            return CraftingManager.StoredCraftingItems.Any(item => item != null);
        }

        

        private List<ClickableObject> FindCraftingItems(TelleraMainGame game)
        {
            var craftingButtonList = new List<ClickableObject>();

            // Counting every slot, empty ones included, keeps IndexLocation aligned with
            // StoredCraftingItems, so [a, null, b] gives buttons 0 (a), 1 (empty) and 2 (b).
            byte i = 0;

            foreach(var item in CraftingManager.StoredCraftingItems)
            {
                var craftingButton = CreateCraftingButton(game, item, Vector2.Zero, i);

                craftingButtonList.Add(craftingButton);

                i++;
            }


            return craftingButtonList;
        }
    
        


        private static CraftingButton CreateCraftingButton(TelleraMainGame game, Item item, Vector2 position, byte indexLocation)
        {
            var craftingButton = item == null ? new CraftingButton(game, position)
                                              : new CraftingButton(game, position, item) { AssociatedItem = item };

            craftingButton.IndexLocation = indexLocation;
            craftingButton.ExplodeObject();

            return craftingButton;
        }



        private static void CheckThatItemsAreStillInInventory()
        {
            // Iterates a copy, because setting an element of a List while enumerating it makes the
            // enumerator throw.
            foreach(var storedItem in CraftingManager.StoredCraftingItems.ToList())
            {
                if (storedItem == null)
                {
                    continue;
                }

                if(!DataManager.User.IsItemInInventory(storedItem))
                {
                    // FindIndex returns the first matching slot. If one item sits in two slots,
                    // the first pass clears one and the next pass finds the other.
                    int index = CraftingManager.StoredCraftingItems.FindIndex(x => (x == storedItem));
                    CraftingManager.StoredCraftingItems[index] = null;
                }
            }
        }
            



        /// <summary>
        /// The new button takes the old one's position and index, and the stored slot is updated to
        /// match before the button is shown.
        /// </summary>
        private void ReplaceItem(CraftingButton oldCraftingButton, Item item)
        {
            var newCraftingButton = CreateCraftingButton(TelleraGame, item, oldCraftingButton.Position, oldCraftingButton.IndexLocation);

            ClickableList.Remove(oldCraftingButton);
            oldCraftingButton.QuicklyDestroyObject();

            CraftingManager.StoredCraftingItems[oldCraftingButton.IndexLocation] = item;

            ClickableList.Add(newCraftingButton);
            TelleraGame.GameObjects.Add(newCraftingButton);
        }



        /// <summary>
        /// Matches by Key, so another instance of the same item counts as selected. incomingItem
        /// must be non-null whenever any slot holds an item.
        /// </summary>
        private bool CheckIfItemAlreadySelected(Item incomingItem)
        {
            foreach(var clickableObject in ClickableList)
            {
                var craftingButton = clickableObject as CraftingButton;

                if (craftingButton?.AssociatedItem != null && craftingButton.AssociatedItem.Key == incomingItem.Key)
                {
                    return true;
                }
            }

            return false;
        }



        private void AddToCrafting(Item incomingItem)
        {
            incomingItem.ClickSound.Play();
            CraftingManager.AddToCraftingPool(TelleraGame, _craftingContext, incomingItem);

            if (!_statBarShown)
            {
                LowerButtonLeft.QuicklyDestroyObject();
                LowerButtonRight.QuicklyDestroyObject();

                ShowStatBar(TelleraGame, DataManager.Creature, StatBar.BarType.Crafting);
                _statBarShown = true;
            }

            // CraftingComplete is reset after the alert is dismissed, so the dismissal happens
            // once per completion.
            if (CraftingManager.CraftingComplete)
            {
                DismissAlertBox();
                CraftingManager.CraftingComplete = false;
            }   
        }
        


        private void CheckForCrafting(CraftingButton craftingButton)
        {
            if (craftingButton.AssociatedItem == null)
            {
                return;
            }

            AddToCrafting(craftingButton.AssociatedItem);
        }
        


        /// <summary>
        /// In the bag, an empty slot takes the incoming item unless that item is already in a slot,
        /// in which case the alert is dismissed. A filled slot is crafted from if the incoming item
        /// is selected anywhere, and otherwise replaced. For example, with slots [a, b] and
        /// incoming a, tapping b adds b to the pool.
        /// </summary>
        private void TestForCrafting(ClickableObject clickableObject, Item incomingItem)
        {
            var craftingButton = clickableObject as CraftingButton;

            if (craftingButton == null)
            {
                return;
            }


            switch (_craftingContext)
            {
                case CraftingManager.CraftingContext.Bag:
                {
                    bool itemAlreadyPresent = CheckIfItemAlreadySelected(incomingItem);
    
                    if (craftingButton.AssociatedItem == null)
                    {
                        if (itemAlreadyPresent)
                        {
                            DismissAlertBox();
                            return;
                        }

                        ReplaceItem(craftingButton, incomingItem);
                        return;
                    }

                    if (itemAlreadyPresent)
                    {
                        CheckForCrafting(craftingButton);
                        return;
                    }
    
                    ReplaceItem(craftingButton, incomingItem);
                    return;
                }

                // From user info, an empty slot records its index and flags that an item must be
                // chosen for it.
                case CraftingManager.CraftingContext.UserInfo:
                {
                    if (craftingButton.AssociatedItem == null)
                    {
                        CraftingManager.SelectedCraftingIndex = craftingButton.IndexLocation;
                        CraftingManager.SelectAnItemForCrafting = true;
                        return;
                    }

                    CheckForCrafting(craftingButton);
                    return;

                }
            }     
        }



        private bool MenuAnimating()
        {
            return ClickableList.Any(item => item.IsCollapsingOrExploding);
        }



        private void ClearMenu()
        {
            CraftingManager.ClearStoredItems();
            CraftingManager.CraftingPool.Clear();

            // Select is lazy, so the empty loop is what actually runs QuicklyDestroyObject on each
            // button.
            foreach (var _ in ClickableList.Select(item => { item.QuicklyDestroyObject(); return item; }))
            {

            }


            // Rebuilds the buttons from StoredCraftingItems after it has been cleared.
            ShowMenuItems(TelleraGame);
        }


        protected override void LowerButtonLeftAction()
        {
            QuicklyDestroyUiComponent(LowerButtonLeft);
            QuicklyDestroyUiComponent(LowerButtonRight);

            ClearMenu();

            RecreateLowerButtonRight();
            ShowLowerButtonRight();
        }



        protected override void LowerButtonRightAction()
        {
            NavigationManager.Navigate(NavigationManager.NavigationLocations.ModeUserLibrary);

            base.LowerButtonRightAction();
        }



        /// <summary>
        /// The crafting test runs before the base selection handling.
        /// </summary>
        protected override void SelectionAction(ClickableObject clickableObject)
        {
            TestForCrafting(clickableObject, IncomingItem);

            base.SelectionAction(clickableObject);
        }



        protected override void DecoratorAction()
        {
            base.DecoratorAction();
        }



        public override void Update(GameTime gameTime)
        {
            
            base.Update(gameTime);
        }
    }
}
