/*
 * Inventory (bag) screen mode. Activate calls Reset, which rebuilds the screen: it stops location
 * changes, clears objects, and calls NavigationManager.SetOriginForBag before building a back
 * button toward BagOrigin. Reset then adds a basic background, a shop button, a bag handler in the
 * All inventory mode for DataManager.User, and a handler for user notifications. Each update
 * advances every object, reacts to crafting flags, and navigates to BagOrigin when the gamepad
 * Back button is pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeBag : GameModeTellera
    {
        public ModeBag(TelleraMainGame game) : base(game)
        {
        }

        public override void Reset()
        {
            // base.Reset runs first because it clears TelleraGame.GameObjects; if it ran later, it
            // would wipe the handlers added below.
            base.Reset();
            TelleraGame.GameLocation.StopLocation();  // Stop any mode changes currently out stop
            GameObjects.Clear();    // Clean our any game objects
            // SetOriginForBag must run before GenerateBackButton, which reads
            // NavigationManager.BagOrigin.
            NavigationManager.SetOriginForBag(NavigationManager.NavigationLocations.ModeBag);
            var backButton = UiContentGenerator.GenerateBackButton(TelleraGame, NavigationManager.BagOrigin);
            backButton.ExplodeObject(); // this clears any effects that causes a glow or make it larger
            GameObjects.Add(backButton);
            BackgroundManager.ShowBasicBackground(TelleraGame); //  Show a basic backdrop visual
            UiContentGenerator.ShowShopButton(TelleraGame);    // Show shop button in the top right of the screen
            var invHandler = new HandlerBag(TelleraGame, DataManager.User, HandlerBag.InventoryModes.All);
            TelleraGame.GameObjects.Add(invHandler);
            var handlerGameNotifications = new HandlerGameNotifications(TelleraGame, NotificationManager.NotifcationTypes.User);
            TelleraGame.GameObjects.Add(handlerGameNotifications);
        }

        protected override void ShowCraftingOptions(TelleraMainGame game)
        {
            // The crafting menu is queued as a user notification in the user-info crafting
            // context, not added straight to the game objects.
            var menu = new MultipleSelectionMenuCrafting(game, CraftingManager.CraftingContext.UserInfo);
            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.User, menu);
        }

        public override void Activate()
        {
            base.Activate();
            // Reset follows base.Activate, so the screen is rebuilt each time the mode becomes
            // active.
            Reset();
        }

        public override void Update(GameTime gameTime)
        {
            TelleraGame.UpdateAll(gameTime);
            // The crafting flags are checked after UpdateAll, so a flag set by an object during
            // this update is handled in the same frame.
            CheckCraftingManager(TelleraGame);
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                NavigationManager.Navigate(CurrentGame, NavigationManager.BagOrigin);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
