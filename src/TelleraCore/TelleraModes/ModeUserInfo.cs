/*
 * Builds the user profile screen: the user's icon pulsing near the top, a MenuUserInfo at screen
 * centre, a back button to ModeTellera, a shop button and a handler for User notifications. Static
 * fields hold the icon watched for taps, the crafting HandlerBag and a separate back button for
 * the crafting view. Update runs the game objects and then polls the icon, the crafting back
 * button and the bag in that order. A finished tap on the icon navigates to ModeUserBadges. Either
 * crafting check sets CraftingManager.ShowCraftingMenu and rebuilds the screen through Reset.
 */
#region Using Statements

using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.Decorators;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeUserInfo : GameModeTellera
    {
        #region Fields

        /// <summary>
        /// These are static, so every ModeUserInfo instance shares them and they persist between
        /// Reset calls.
        /// </summary>
        private static HandlerBag _handlerBag;
        private static ClickableObject _userIcon;
        private static ButtonObject _craftingBagBackButton;

        #endregion

        #region Constructors

        public ModeUserInfo(TelleraMainGame game) :
            base(game)
        {
        }

        #endregion

        #region User Info

        private static void ShowUserInfo(TelleraMainGame game, UserObject user)
        {
            var usefulHeight = GameFramework.FrameworkCalculators.ResolutionCalculator.UsefulScreenSize.Y;
            var screenCentre = GameFramework.FrameworkCalculators.ResolutionCalculator.ScreenCentre;
            // The icon sits one sixth of the useful height down, for example 120 on a useful
            // height of 720, centred horizontally.
            var iconPosition = new Vector2(screenCentre.X, (usefulHeight/6)*1);
            var menuPosition = new Vector2(screenCentre.X, screenCentre.Y);

            ShowUserIcon(game, iconPosition,user);
            ShowUserMenu(game, menuPosition);
        }

        private static void ShowUserIcon(TelleraMainGame game, Vector2 position, UserObject user)
        {
            // The object from user.UserIcon is positioned, scaled to 1.5 and set pulsing, and
            // _userIcon keeps it for the tap check in Update.
            _userIcon = user.UserIcon;
            _userIcon.SetPosition(position);
            _userIcon.LayerDepth = 0.5f;
            _userIcon.SetScale(new Vector2(1.5f));
            _userIcon.Pulse = true;
            game.GameObjects.Add(_userIcon);
        }

        private static void ShowUserMenu(TelleraMainGame game, Vector2 position)
        {
            var menu = new MenuUserInfo(game, position);

            game.GameObjects.Add(menu);
        }

        #endregion

        #region Check Input

        private static void CheckIfUserIconIsPressed()
        {
            // _userIcon is null until ShowUserIcon first runs.
            if (_userIcon == null) return;
            if (!_userIcon.ActionComplete)
                return;
            NavigationManager.Navigate(NavigationManager.NavigationLocations.ModeUserBadges);
        } 

        #endregion

        #region Crafting General

        protected override void ShowCraftingBag(TelleraMainGame game)
        {
            // Clearing all game objects lets the bag replace the profile screen until a crafting
            // check calls Reset.
            game.GameObjects.Clear();
            _handlerBag = new HandlerBag(game, DataManager.User,
                HandlerBag.InventoryModes.Crafting);
            game.GameObjects.Add(_handlerBag);
            BackgroundManager.ShowBasicBackground(game);
            // Reset creates this button without adding it, so Reset must have run before this
            // point. Here the button is exploded and added over the bag.
            _craftingBagBackButton.ExplodeObject();
            game.GameObjects.Add(_craftingBagBackButton);
        }

        protected override void ShowCraftingOptions(TelleraMainGame game)
        {
            var craftingMenu = new MultipleSelectionMenuCrafting(game, CraftingManager.CraftingContext.UserInfo);
            // The menu is queued under the User notification type, the type that Reset's
            // HandlerGameNotifications is created for.
            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.User, craftingMenu);
        }

        private void CheckCraftingBagBackButton()
        {
            // This check and CheckHandlerBag end the crafting view the same way: set
            // ShowCraftingMenu to true and rebuild with Reset, which also makes a fresh crafting
            // back button.
            if (!_craftingBagBackButton.ActionComplete) return;
            CraftingManager.ShowCraftingMenu = true;
            Reset();
        }

        private void CheckHandlerBag()
        {
            // _handlerBag stays null until ShowCraftingBag first runs.
            if (_handlerBag == null) return;
            if (!_handlerBag.ItemUsed) return;
            CraftingManager.ShowCraftingMenu = true;
            Reset();
        } 

        #endregion

        #region Activate

        public override void Activate()
        {
            // The navigation origin is set to this screen before the screen is rebuilt.
            NavigationManager.SetOrigin(NavigationManager.NavigationLocations.ModeUserInfo);
            Reset();
            base.Activate();
        } 

        #endregion


        public override void Reset()
        {
            base.Reset();
            TelleraGame.GameLocation.StopLocation();
            GameObjects.Clear();

            BackgroundManager.ShowBasicBackground(TelleraGame);
            ShowUserInfo(TelleraGame, DataManager.User);

            var backButton = UiContentGenerator.GenerateBackButton(TelleraGame,
                NavigationManager.NavigationLocations.ModeTellera);
            // Unlike the crafting back button, this one is added straight away and leads to
            // ModeTellera.
            backButton.ExplodeObject();
            GameObjects.Add(backButton);
            UiContentGenerator.ShowShopButton(TelleraGame);
            // This button is created with no destination and is not added here. ShowCraftingBag
            // adds it, and CheckCraftingBagBackButton watches its ActionComplete.
            _craftingBagBackButton = UiContentGenerator.GenerateBackButton(TelleraGame);
            var notifications = new HandlerGameNotifications(TelleraGame, NotificationManager.NotifcationTypes.User);
            TelleraGame.GameObjects.Add(notifications);
        }

        public override void Update(GameTime gameTime)
        {
            TelleraGame.UpdateAll(gameTime);
            // These checks run after UpdateAll so they see object states from this frame.
            CheckIfUserIconIsPressed();
            CheckCraftingBagBackButton();
            CheckHandlerBag();
            CheckCraftingManager(TelleraGame);

            // Gamepad Back leads to ModeTellera, the same screen as the on-screen back button.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                TelleraGame.SetGameMode<ModeTellera>();

            base.Update(gameTime);
        }
    }
}
