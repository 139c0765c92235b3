/*
 * Lists the crafted items of the recipes the user knows as a scrollable, tabbed list, and a tap
 * opens that item's recipe. Reset adds the menu decorators, a Recipe screen decorator with a
 * two-button tab bar, the list for CurrentTab, a back button to NavigationManager.LibraryOrigin, a
 * shop button and a handler for Library notifications. TabBarAction rebuilds the list by filtering
 * the outputs of known recipes by item type. A tap stores the tapped bar's item in SelectedItem,
 * and MenuTapAction queues an AlertBoxRecipe for the matching crafting recipe. Deactivating the
 * screen sets CraftingManager.ShowCraftingMenu to true.
 */
#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.Decorators;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeUserLibrary : GameModeWithMenus
    {
        #region Constructors

        public ModeUserLibrary(TelleraMainGame game) :
            base(game)
        {
        }

        #endregion

        #region Inventory Usage

        /// <summary>
        /// The old list and item bars are cleared first, so every tab value leaves no stale bars.
        /// Only tab 1 (food) and tab 2 (tonic) show items. Tab 0, tab 3 and any other value return
        /// with the list left empty.
        /// </summary>
        private void ShowInventoryBasedOnTab(TelleraMainGame game, UserObject user, int activeTab)
        {
            // A list is used although each case adds one type, because ShowItemsFromList accepts
            // any type it contains.
            var itemTypelist = new List<Item.ItemTypes>();
            MenuButtonList.Clear();
            game.ClearObjectsOfType<ItemButtonBar>();
            switch (activeTab)
            {
                case 0:
                    return;
                case 1:
                    itemTypelist.Add(Item.ItemTypes.Food);
                    break;
                case 2:
                    itemTypelist.Add(Item.ItemTypes.Tonic);
                    break;
                case 3:
                    return;
                default:
                    return;
            }
            ShowItemsFromList(game, user, itemTypelist);
        }

        /// <summary>
        /// Items appear in the sorted order of the known recipe keys. For each key, every crafting
        /// recipe is scanned. Each recipe whose OutputKey matches and whose output type is in
        /// typeList adds its output item, so two recipes sharing a key add two entries.
        /// </summary>
        private void ShowItemsFromList(TelleraMainGame game, UserObject user, List<Item.ItemTypes> typeList)
        {
            var itemList = new List<Item>();
            var  recipeList = user.KnownRecipes;
            // Sort orders the list object returned by KnownRecipes in place using its default
            // comparison.
            recipeList.Sort();
            foreach (var recipe in recipeList)
            {
                // GetCraftingRecipes is called again for each known recipe key.
                foreach (var recipeItem in CraftingManager.GetCraftingRecipes(game))
                {
                    if (recipe != recipeItem.OutputKey)
                        continue;
                    foreach (var itemType in typeList)
                    {
                        if (recipeItem.OutputItem.ItemType != itemType)
                            continue;
                        itemList.Add(recipeItem.OutputItem);
                        // This break stops one item from being added twice when typeList repeats a
                        // type.
                        break;
                    }
                }
            }

            SetupScrollableList(game, NavigationManager.NavigationLocations.ModeUserLibrary, itemList);
        }

        #endregion

        #region Show Recipe

        private void ShowRecipe(Item selectedItem)
        {
            // Stops at the first crafting recipe whose OutputItem compares equal to the selection,
            // and queues one alert with the Recipe sound as a Library notification. If nothing
            // matches, nothing is shown.
            foreach (var craftingRecipe in CraftingManager.GetCraftingRecipes(TelleraGame))
            {
                if (craftingRecipe.OutputItem != selectedItem)
                    continue;
                var alert = new AlertBoxRecipe(TelleraGame, craftingRecipe) {BoxSound = TelleraGame.SoundEffects["Recipe"]};
                NotificationManager.AddNotification(NotificationManager.NotifcationTypes.Library,
                    alert);
                return;
            }
        }

        #endregion

        #region Inputs

        protected override void TabBarAction()
        {
            // Rebuilds the list for the value CurrentTab now holds.
            ShowInventoryBasedOnTab(TelleraGame, DataManager.User, CurrentTab);
        }

        protected override List<TabButton> GenerateTabButtons(TelleraMainGame game)
        {
            // Both tabs start at Vector2.Zero, and Reset hands them to ShowTabBar together with
            // the decorator.
            return new List<TabButton>
            {
                new TabButton(game,Vector2.Zero,game.Textures["StarButton"]),
                new TabButton(game,Vector2.Zero,game.Textures["SwordButton"])
            };
        }


        protected override void SlideAction(List<Vector2> touchList)
        {
            SlideMenu(MenuButtonList, touchList);
            base.SlideAction(touchList);
        }


        protected override void TapSelection(TouchCollection tc)
        {
            if (!MenuButtonList.Any()) return;

            // The last item bar hit wins, and SelectedItem holds the bar's AssociatedItem, not the
            // bar itself. A hit on a button that is not an ItemButtonBar returns at once and skips
            // base.TapSelection.
            foreach (var touch in tc)
            {
                foreach (var menuButton in MenuButtonList)
                {
                    if (menuButton.IsPointInObject(touch.Position))
                    {
                        var itemButtonBar = menuButton as ItemButtonBar;
                        if (itemButtonBar == null) return;
                        SelectedItem = itemButtonBar.AssociatedItem;
                    }
                }
            }
            base.TapSelection(tc);
        }

        protected override void MenuTapAction()
        {
            // With no selection, neither ShowRecipe nor the base handling runs.
            if (SelectedItem == null)return;

            ShowRecipe(SelectedItem);
            base.MenuTapAction();
        }
        #endregion

        #region Deactivate
        public override void Deactivate()
        {
            // This is set before base deactivation, so ShowCraftingMenu is true whenever this
            // screen is deactivated.
            CraftingManager.ShowCraftingMenu = true;
            base.Deactivate();
        } 
        #endregion

        #region Reset
        public override void Reset()
        {
            base.Reset();
            NavigationManager.ShopOrigin = NavigationManager.NavigationLocations.ModeUserLibrary;
            UiContentGenerator.ShowMenuDecorators(TelleraGame);

            var decoratorSpriteTexture = TelleraGame.Textures["Recipe"];

            var decorator = new ScreenDecorator(TelleraGame, decoratorSpriteTexture);
            TelleraGame.GameObjects.Add(decorator);

            var tabList = GenerateTabButtons(TelleraGame);
            // The screen decorator is added first and passed to ShowTabBar with the generated
            // tabs.
            ShowTabBar(TelleraGame, decorator, tabList);

            // Uses CurrentTab as it stands after base.Reset.
            ShowInventoryBasedOnTab(TelleraGame, DataManager.User, CurrentTab);

            BackgroundManager.ShowBasicBackground(TelleraGame);

            var backButton = UiContentGenerator.GenerateBackButton(TelleraGame,
                NavigationManager.LibraryOrigin);
            TelleraGame.GameObjects.Add(backButton);

            var shopButton = UiContentGenerator.GenerateShopButton(TelleraGame);
            TelleraGame.GameObjects.Add(shopButton);

            var notifications = new HandlerGameNotifications(TelleraGame, NotificationManager.NotifcationTypes.Library);
            TelleraGame.GameObjects.Add(notifications);
        } 
        #endregion

        #region Activate

        public override void Activate()
        {
            // Unlike ModeUserInfo and ModeUserBadges, base activation runs before Reset here.
            base.Activate();

            Reset();
        } 
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            TelleraGame.UpdateAll(gameTime);

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                NavigationManager.Navigate(NavigationManager.LibraryOrigin);

            base.Update(gameTime);
        } 
        #endregion

    }
}
