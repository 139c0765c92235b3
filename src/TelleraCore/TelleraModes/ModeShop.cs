/*
 * The shop screen has three tabs. Reset builds the decor, the tab bar, a back button, a disabled
 * shop button and a handler for user notifications. A tab change clears the list; tabs 1 and 2
 * then show the shop NPC's inventory filtered by item type, while tab 3 only starts loading the
 * store. Because store products arrive later, Update polls every frame and builds the in-app
 * product list once products exist and no list is shown. A tap records the item under the finger
 * as SelectedItem, and MenuTapAction then either starts a store purchase or opens a quantity
 * handler. Deactivate dismisses the store.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.PlatformSpecific;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Shop;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.Decorators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeShop : GameModeWithMenus
    {
        #region Constructors

        public ModeShop(TelleraMainGame game) : base(game)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The old buttons and ItemButtonBar objects are cleared first so a previous tab's list
        /// does not stay on screen; a tab value outside 1 to 3, such as the 0 set in Reset, leaves
        /// the list empty.
        /// </summary>
        private void ShowInventoryBasedOnTab(TelleraMainGame game, NpcObject npc, int activeTab)
        {
            var tabItems = new List<Item.ItemTypes>();
            MenuButtonList.Clear();
            game.ClearObjectsOfType<ItemButtonBar>();

            switch (activeTab)
            {
                    // Use items
                case 1:
                    tabItems.Add(Item.ItemTypes.Food);
                    tabItems.Add(Item.ItemTypes.Recipe);
                    tabItems.Add(Item.ItemTypes.Egg);
                    DisplayItemsFromList(game, npc.GetItemInventory(), tabItems);
                    break;

                    // Match items
                case 2:
                    tabItems.Add(Item.ItemTypes.Tonic);
                    tabItems.Add(Item.ItemTypes.Virus);
                    DisplayItemsFromList(game, npc.GetItemInventory(), tabItems);
                    break;

                    // In-app purchases
                case 3:

                    // Tab 3 does not build its list here; the list appears later through
                    // CheckIapListings, once the store has filled LockedProducts.
                    DisplayIapItems();
                    break;
            }
        }

        /// <summary>
        /// Because the method is async void, the caller carries on without waiting, and any
        /// exception from SetupStore is swallowed, so a store failure just leaves tab 3 empty.
        /// </summary>
        private async void DisplayIapItems()
        {
            try
            {
                await CurrentGame.GameStore.SetupStore();
            }
            catch
            {
            }
        }

        private void SetupListOfIap(TelleraMainGame game)
        {
            // Stops the list being built if the shop is no longer the current mode, for example
            // when the store finishes loading after the player has left.
            if (game.CurrentGameModeHandler != game.GetGameModeHandler<ModeShop>())
            {
                return;
            }
            if (!GameStoreManager.LockedProducts.Any())
            {
                return;
            }

            var iapItemList = new List<Item>();

            // Products are sorted by where their lower-cased id appears in this list, so "500Gold"
            // becomes "500gold" at index 2; an id not in the list gets index -1 and comes before
            // all the listed ones.
            var sortOrder = new List<string> {"badge000", "100gold", "500gold", "1000gold"};
            foreach (
                var iapProduct in
                GameStoreManager.LockedProducts.Values.ToList().OrderBy(i => sortOrder.IndexOf(i.ProductId.ToLower())))
            {
                var productId = iapProduct.ProductId;
                var productName = iapProduct.ProductName;
                var productDescription = iapProduct.ProductDescription;
                var itemTexture = iapProduct.ProductTexture;

                // IsIapProduct is what makes MenuTapAction send this item to BuyIapProduct instead
                // of the quantity handler.
                var item = new Item(game, productId, productName, itemTexture, productDescription)
                           {IsIapProduct = true};
                iapItemList.Add(item);
            }

            SetupScrollableList(game, NavigationManager.NavigationLocations.ModeShop, iapItemList);
        }

        /// <summary>
        /// Each inventory item whose type matches any of the requested types is added once, because
        /// the break stops it matching a second time, and inventory order is kept; with Tonic and
        /// Virus requested, a Food item is skipped.
        /// </summary>
        private void DisplayItemsFromList(TelleraMainGame game, List<Item> itemList, List<Item.ItemTypes> itemTypes)
        {
            var displayItems = new List<Item>();

            foreach (var item in itemList)
            {
                foreach (var itemType in itemTypes)
                {
                    if (item.ItemType == itemType)
                    {
                        displayItems.Add(item);
                        break;
                    }
                }
            }

            SetupScrollableList(game, NavigationManager.NavigationLocations.ModeShop, displayItems);
        }

        private void SetupBuyAmmount(Item item)
        {
            var currentUser = DataManager.User;
            // The quantity handler gets the current user and is added to the game's objects so it
            // runs and draws alongside the shop.
            var menuBuyAmount = new HandlerModeShopItem(TelleraGame, item, currentUser);
            TelleraGame.GameObjects.Add(menuBuyAmount);
        }

        private void CheckIapListings()
        {
            // Only tab 3 polls for products; the other tabs fill their lists directly in
            // ShowInventoryBasedOnTab.
            if (CurrentTab != 3)    
            {
                return;
            }
            // If there are sprites, don't setup a list again, as this will kill the animation
            if (MenuButtonList.Any())
            {
                return;
            }



            // Any exception while reading products is swallowed; since Update calls this method
            // every frame, the next frame simply tries again.
            try
            {
                if (GameStoreManager.LockedProducts.Any())
                {
                    SetupListOfIap(TelleraGame);
                }
            }
            catch (Exception)
            {

            }
        }

        private void BuyIapProduct(Item selectedItem)
        {
            try
            {
                // If BuyProduct throws, a single "Error" alert is queued as a User notification,
                // which the HandlerGameNotifications added in Reset displays.
                CurrentGame.GameStore.BuyProduct(selectedItem.Key);
            }
            catch
            {
                var newAlertBox = new AlertBoxSingle(TelleraGame, "Error");
                NotificationManager.AddNotification(NotificationManager.NotifcationTypes.User, newAlertBox);
            }
        }

        #endregion

        #region Overrides

        protected override void TabBarAction()
        {
            // The inventory always comes from ShopManager.Shop, using the tab stored in
            // CurrentTab.
            ShowInventoryBasedOnTab(TelleraGame, ShopManager.Shop, CurrentTab);
        }

        protected override void SlideAction(List<Vector2> touchList)
        {
            SlideMenu(MenuButtonList, touchList);
            base.SlideAction(touchList);
        }

        protected override void TapSelection(TouchCollection tc)
        {
            if (!MenuButtonList.Any())
            {
                return;
            }

            // Every touch is tested against every button, so if several items match, the last one
            // found becomes SelectedItem. If the matching button is not an ItemButtonBar, the
            // method returns before base.TapSelection runs.
            foreach (var t in tc)
            {
                foreach (var spriteObject in MenuButtonList)
                {
                    if (spriteObject.IsPointInObject(t.Position))
                    {
                        // Check if the object is an item.
                        var itemButton = spriteObject as ItemButtonBar;
                        if (itemButton == null)
                        {
                            return;
                        }

                        SelectedItem = itemButton.AssociatedItem;
                    }
                }
            }

            base.TapSelection(tc);
        }

        protected override void MenuTapAction()
        {
            // With no item selected, the method returns early, and base.MenuTapAction is skipped
            // as well.
            if (SelectedItem == null)
            {
                return;
            }

            // This should check if its IAP
            if (SelectedItem.IsIapProduct)
            {
                BuyIapProduct(SelectedItem);
            }
            else
            {
                SetupBuyAmmount(SelectedItem);
            }

            base.MenuTapAction();
        }

        protected override List<TabButton> GenerateTabButtons(TelleraMainGame game)
        {
            // Three tab buttons, one for each case handled in ShowInventoryBasedOnTab.
            return new List<TabButton>
                             {
                                 new TabButton(game, Vector2.Zero, game.Textures["StarButton"]),
                                 new TabButton(game, Vector2.Zero, game.Textures["SwordButton"]),
                                 new TabButton(game, Vector2.Zero, game.Textures["CoinButton"])
                             };
        }

        #endregion

        #region Reset

        public override void Reset()
        {
            base.Reset();

            // Location tracking stops while the shop is open; ModeTellera's Reset starts it again.
            TelleraGame.GameLocation.StopLocation();

            // Refresh the shop content if needed
            ShopManager.CheckIfShopNeedsToBeRefreshed(TelleraGame);

            // CurrentTab is set to 0 before ShowTabBar runs, and 0 matches no case in
            // ShowInventoryBasedOnTab.
            CurrentTab = 0;
            UiContentGenerator.ShowTopMenuDecorator(TelleraGame);
            UiContentGenerator.ShowBottomMenuDecorator(TelleraGame);

            // Setup the shop decorator
            var sprite = TelleraGame.Textures["GoldBagButton"];

            var decorator = new ScreenDecorator(TelleraGame, sprite);
            TelleraGame.GameObjects.Add(decorator);

            // Setup the tabs
            var tabButtons = GenerateTabButtons(TelleraGame);
            ShowTabBar(TelleraGame, decorator, tabButtons);

            // Get a back button ready.
            var navigateOrigin = NavigationManager.ShopOrigin;

            var backButton = UiContentGenerator.GenerateBackButton(TelleraGame, navigateOrigin);
            backButton.ExplodeObject();
            TelleraGame.GameObjects.Add(backButton);

            // Display a background.
            BackgroundManager.ShowBasicBackground(TelleraGame);

            // Show the shop button, disabled, to remind people that this is a shop.
            var shopButton = UiContentGenerator.GenerateShopButton(TelleraGame);
            // The shop button is added permanently disabled, so it shows but cannot be used while
            // already in the shop.
            shopButton.DisablePermanently = true;
            TelleraGame.GameObjects.Add(shopButton);

            // Display any notifications from game actions (eg: selling items).
            var handlerGameNotifications = new HandlerGameNotifications(TelleraGame,
                NotificationManager.NotifcationTypes.User);
            TelleraGame.GameObjects.Add(handlerGameNotifications);
        }

        public override void Activate()
        {
            // Here Reset runs before the base activation, whereas ModeSettings and ModeTellera
            // call the base first.
            Reset();
            base.Activate();
        }

        public override void Deactivate()
        {
            // The store is dismissed before the base deactivation so no store UI is left open
            // after leaving the shop.
            TelleraGame.GameStore.DismissStore();
            base.Deactivate();
        }

        public override void Update(GameTime gameTime)
        {
            // All objects are updated before the product poll and the Back check in the same
            // frame.
            TelleraGame.UpdateAll(gameTime);

            CheckIapListings();

            // This is for Android Users.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                // Back on a gamepad returns to the location recorded in
                // NavigationManager.ShopOrigin, the same origin the on-screen back button is built
                // with.
                NavigationManager.Navigate(CurrentGame, NavigationManager.ShopOrigin);
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        #endregion
    }
}
