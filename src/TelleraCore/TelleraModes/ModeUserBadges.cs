/*
 * Shows all badges from BadgeManager as a grid of pins, and a tap on a badge opens a badge handler
 * for it. Reset lays the badges out through DisplayPins, then adds decorators, the user's icon, a
 * back button to ModeUserInfo and a shop button. TapSelection records the badge that was hit in
 * SelectedItem, and MenuTapAction acts on it.
 */
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;

#region Using Statements
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraObjects.UI.Decorators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeUserBadges : GameModeWithMenus
    {
        #region Constructors

        public ModeUserBadges(TelleraMainGame game) :
            base(game)
        {
            MenuUpperLimit = 50;
        }

        #endregion

        #region Display

        /// <summary>
        /// Places badges in rows of three. The X multiplier steps 1, 3, 5, so columns sit at one,
        /// three and five sixths of the screen width, and each row's Y is a multiple of the first
        /// row's Y. Example: usedScreenHeight 750 gives a base Y of 237.5, so rows fall at 237.5,
        /// 475 and 712.5.
        /// </summary>
        private void DisplayPins(TelleraMainGame game, float usedScreenHeight, List<ItemBadge> badgeList)
        {
            var pinPositionMultiplier = new Point(1, 1);
            InitialButtonPosition = new Vector2(ResolutionCalculator.ScreenSize.Width / 6f, (usedScreenHeight/4f) + 50);
            const int spacing = 2;

            foreach (var badge in badgeList)
            {
                badge.LayerDepth = 0.5f;
                var position = new Vector2(InitialButtonPosition.X*pinPositionMultiplier.X,
                    InitialButtonPosition.Y*pinPositionMultiplier.Y);
                badge.SetPosition(position);
                // Each badge goes into MenuButtonList, which TapSelection and SlideMenu walk, and
                // into the game's object list.
                badge.DisableButton();
                MenuButtonList.Add(badge);
                game.GameObjects.Add(badge);
                pinPositionMultiplier.X += spacing;
                // The fourth badge would get X 7, so the row wraps back to column 1.
                if (pinPositionMultiplier.X <= 5)
                    continue;
                pinPositionMultiplier.X = 1;
                pinPositionMultiplier.Y++;
            }
        }

        #endregion

        #region Show Badge Options

        private static void ShowBadgeOptions(TelleraMainGame game, ItemBadge badge)
        {
            // A new HandlerBagItemBadge is added for each tap, and this mode keeps no reference to
            // it.
            var handlerBag = new HandlerBagItemBadge(game, badge);
            game.GameObjects.Add(handlerBag);
        }

        #endregion

        #region Input

        protected override void SlideAction(List<Vector2> touchList)
        {
            SlideMenu(MenuButtonList, touchList);
            base.SlideAction(touchList);
        }


        protected override void MenuTapAction()
        {
            if (SelectedItem == null) return;
            // This is an exact type match, so a subclass of ItemBadge opens no options, but
            // base.MenuTapAction still runs for any non-null selection.
            if (SelectedItem.GetType() == typeof(ItemBadge))
            {
                var badge = SelectedItem as ItemBadge;
                ShowBadgeOptions(TelleraGame, badge);
            }
            base.MenuTapAction();
        }

        protected override void TapSelection(TouchCollection tc)
        {
            if (!MenuButtonList.Any()) return;

            // If several touches or overlapping buttons hit, the last badge hit wins. A hit on a
            // button that is not an ItemBadge returns at once and skips base.TapSelection.
            foreach (var touch in tc)
            {
                foreach (var menuButton in MenuButtonList)
                {
                    if (menuButton.IsPointInObject(touch.Position))
                    {
                        var badge = menuButton as ItemBadge;
                        if (badge == null) return;
                        SelectedItem = badge;
                    }
                }
            }
            base.TapSelection(tc);
        }

        #endregion

        public override void Reset()
        {
            base.Reset();
            var badgeList = BadgeManager.GetAllBadges(TelleraGame);

            // 50 is taken off here, and DisplayPins adds 50 back to a quarter of the reduced
            // height for the first row.
            var usefulScreenHeight = ResolutionCalculator.UsefulScreenSize.Y - 50;


            DisplayPins(TelleraGame, usefulScreenHeight, badgeList);
            UiContentGenerator.ShowTopMenuDecorator(TelleraGame);
            UiContentGenerator.ShowBottomMenuDecorator(TelleraGame);

            var decorator = new ScreenDecorator(TelleraGame, DataManager.User.UserIcon);
            TelleraGame.GameObjects.Add(decorator);

            var button = UiContentGenerator.GenerateBackButton(TelleraGame,
                NavigationManager.NavigationLocations.ModeUserInfo);
            TelleraGame.GameObjects.Add(button);

            BackgroundManager.ShowBasicBackground(TelleraGame);

            NavigationManager.ShopOrigin = NavigationManager.NavigationLocations.ModeUserBadges;
            UiContentGenerator.ShowShopButton(TelleraGame);

        }

        public override void Activate()
        {
            // The screen is rebuilt before base activation, so each visit fetches the badge list
            // again.
            Reset();
            base.Activate();
        }

        public override void Update(GameTime gameTime)
        {
            TelleraGame.UpdateAll(gameTime);

            // Gamepad Back leads to ModeUserInfo, the same screen as the on-screen back button.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                TelleraGame.SetGameMode<ModeUserInfo>();

            base.Update(gameTime);
        }

    }
}
