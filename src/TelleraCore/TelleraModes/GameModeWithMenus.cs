using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.SpriteObjects;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;

namespace Tellera.TelleraCore.TelleraModes
{
    /// <summary>
    /// Mode with a vertical scrolling item menu and optional tab bar; subclasses supply the slide,
    /// tap and tab behaviour.
    /// </summary>
    public class GameModeWithMenus : GameModeTellera
    {
        private readonly List<Vector2> _touchList = new List<Vector2>();  // Contains the points touched during a touch event
        private bool _touchesClear;                                       // are touches clear on the screen
        private bool _tapped;                                             // menu controls show a single tap event
        private TabBarObject _tabBar;                                     // tab bar/row to show below the menu
        protected List<SpriteObject> MenuButtonList = new List<SpriteObject>(); //maintain a list of loaded buttons
        protected Rectangle MenuRectangle;                                // pre-calculated rectangle representing the menu/scrollable area
        protected Vector2 InitialButtonPosition;                          // set initial position of the first button, positiont of others are derived from this spot
        protected int MenuUpperLimit = 120;                               // height to start the upper area of the menu where the objects will scroll
        protected int MenuLowerLimit = 120;                               // height to end the scrollable area
        protected const float SlideMultiplier = 2.0f;                     // used to adjust the sliding distance on a touch slide event
        protected const float Weight = 0.3f;                              // lower value is heavier, we don't want the buttons to instantly snap into place they need to move 
        protected Item SelectedItem;                                      // an item that is selected from a selection menu
        protected byte CurrentTab;                                        // tab menu for different types of items

        public GameModeWithMenus(TelleraMainGame game) : base(game) { }

        private void CheckForMenuInteraction(Rectangle menuRectangle)
        {
            if (TelleraGame.Touches.Count > 0)
            {
                foreach (var tl in TelleraGame.Touches)   // locations of touch area/s.
                {
                    var x = tl.Position.X / ResolutionCalculator.ScalingFactor.X;
                    // Y is divided by the X scaling factor too, so this assumes uniform scaling.
                    var y = tl.Position.Y / ResolutionCalculator.ScalingFactor.X;
                    var touchRect = new Rectangle((int)x, (int)y, 1, 1);
                    // Any touch outside the menu abandons the whole check for this frame,
                    // including touches already queued.
                    if (!menuRectangle.Intersects(touchRect))
                        return;
                    _touchList.Add(tl.Position);
                }
                // Points pile up in _touchList across frames until release, so first-to-last spans
                // the whole gesture. The threshold is compared in raw, unscaled touch coordinates.
                if (Vector2.Distance(_touchList.First(), _touchList.Last()) > 5)
                {// a menu slide event occurs when the distance between the first and last touch point is greater than 5px
                    SlideAction(_touchList);
                    SelectedItem = null;
                }
                else
                {// a selection occurs, the menu shouldn't slide in this case
                    // A tap counts only while the gesture has one recorded point; the action
                    // itself runs on release.
                    if (_touchList.Count == 1)
                    {
                        _tapped = true;   // the menu has had a single tap
                        TapSelection(TelleraGame.Touches);
                    }
                }
            }
            else
            {// there are no taps currently, clear the touchlist reset menu position
                // Release: a pending tap fires MenuTapAction, otherwise the selection is cleared.
                // Either way the gesture history is reset.
                if (_tapped)
                {
                    MenuTapAction();
                    _tapped = false;
                }
                else
                    SelectedItem = null;
                _touchList.Clear();
                ResetMenuPosition();
            }
        }

        private void CheckForTouchInteraction()
        {
            if (GameActionManager.GamePaused) return;
            // made the decision to check a touch event subsequent to the completion of a previous one
            // this prevents any problems with a late lift of the finger
            if (!_touchesClear)
            {   // for this to become true all the a touch events should be cleared
                if (TelleraGame.Touches.Count <= 0)
                    _touchesClear = true;
            }
            else
            {   // menu interaction takes precedence over regular touch events
                CheckForMenuInteraction(MenuRectangle);
            }
        }

        private void CheckTabBar()
        {
            if (_tabBar == null) return;
            // Fires TabBarAction only when the tab bar's selection differs from the last one seen.
            if (CurrentTab == _tabBar.CurrentTab) return;
            CurrentTab = _tabBar.CurrentTab;
            TabBarAction();
        }

        protected void ShowTabBar(TelleraMainGame game, SpriteObject screenDressing, List<TabButton> buttonList)
        {
            var position = screenDressing.Position + new Vector2((screenDressing.SpriteTexture.Width + 10), 0);
            var depth = screenDressing.LayerDepth + 0.01f;
            // Starts on tab 1 while CurrentTab starts at 0, so the first CheckTabBar triggers
            // TabBarAction once.
            _tabBar = new TabBarObject(game, position, buttonList, depth) {CurrentTab = 1};
            TelleraGame.GameObjects.Add(_tabBar);
        }

        protected void SetupScrollableList(TelleraMainGame game, 
            NavigationManager.NavigationLocations context, List<Item> itemList)
        {
            var buttonTexture = game.Textures["ShopItemButton"];
            InitialButtonPosition = new Vector2(ResolutionCalculator.ScreenCentre.X,
                MenuRectangle.Y + buttonTexture.Height/2);  // start position first button/s in list
            foreach (var item in itemList)
            {
                ItemButtonBar shopItem; // a displayed item on the shop screen which represents the item being sold
                if (context == NavigationManager.NavigationLocations.ModeUserLibrary)
                {
                    shopItem = new ItemButtonBar(game, InitialButtonPosition, item);
                    if (item.ItemType == Item.ItemTypes.Tonic)
                        shopItem.ItemDetails = TonicGenerator.GenerateTonicDescription(item.GetItemComponents(), true);
                }
                else
                    shopItem = new ItemButtonBar(game, InitialButtonPosition, item);  // item without description
                shopItem.LayerDepth = GameLayers.ScrollableMenuDepth;     // set depth so items scroll underneath the sliding panel.
                MenuButtonList.Add(shopItem);
            }
            // Buttons are spaced by multiples of the first Y. Example: first at Y 160 gives 160,
            // 320, 480, which ties spacing to the menu top offset.
            var arrangementCount = 1;
            foreach(var so in MenuButtonList)
            {
                so.SetPosition(new Vector2(InitialButtonPosition.X, InitialButtonPosition.Y*arrangementCount));
                so.ObjectWeight = Weight;  // The item should move for a bit then settle.
                game.GameObjects.Add(so);  // add item to shopitems list
                arrangementCount += 1;  // Increment so that the items are arranged below the first item.
            }
        }

        protected void SlideMenu(List<SpriteObject> buttonList, List<Vector2> touchList)
        {
            if (buttonList.Count < 2) return; // nothing to move need at least 2 items to make a slide
            // Dragging up gives a positive Y, and buttons move up by twice the drag.
            var slideDistance = (touchList.First() - touchList.Last()) * SlideMultiplier;
            var menuCeiling = InitialButtonPosition.Y + 50;             // the minimum distance to move up (50)
            var menuFloor = ResolutionCalculator.ScreenSize.Height / 2.0f;    // the minimum height of the floor (this is an arbitrary value of half height)
            var topItem = buttonList.First().InitialPosition.Y;        // the top the item is when the sliding should stop from sliding up
            var bottomItem = buttonList.Last().InitialPosition.Y;      // the bottom the item is when the sliding should stop from sliding down
            var distanceToBottomFromFloor = bottomItem - slideDistance.Y; // distance the bottom item will be from the desired cut off area at slide completion
            // Keeps the last button from rising above half screen height.
            if (distanceToBottomFromFloor < menuFloor) slideDistance.Y = bottomItem - menuFloor;
            // Applied second, so the top limit wins when both clash in a short list.
            if (topItem - slideDistance.Y > menuCeiling) slideDistance.Y = topItem - menuCeiling;  // slide up then stop at the menu ceiling
            foreach (var tmp in buttonList)   // iterate through the items and slide them to their new location
                tmp.PositionTarget.Y = tmp.InitialPosition.Y - slideDistance.Y;    // take the initial position and create and update for the position target
        }

        protected virtual void SlideAction(List<Vector2> touchList)
        {
        }

        protected virtual void TapSelection(TouchCollection tc)
        {
        }

        protected virtual void MenuTapAction() 
        {
        }

        protected virtual void TabBarAction() 
        {
        }

        protected virtual List<TabButton> GenerateTabButtons(TelleraMainGame game)
        {
            return new List<TabButton>();    // override
        }

        protected virtual void ResetMenuPosition()
        {
            // Captures current positions as the base for the next slide.
            if (!MenuButtonList.Any()) return;  // nothing to reset
            foreach (var sp in MenuButtonList) sp.InitialPosition = sp.Position;   // set the initial position
            // Larger Y is lower on screen, so this fires when the first button sits below its
            // start position.
            if(MenuButtonList.First().Position.Y > InitialButtonPosition.Y)  // there is a button that has slid up
            {
                foreach (var sp in MenuButtonList)  // bring the menu back to its initial place
                    sp.PositionTarget -= new Vector2(0, 1); //this should bring the first item back down where it belongs.
            }
        }

        public override void Reset()
        {
            MenuButtonList.Clear();
            // Menu area spans the full width, between MenuUpperLimit from the top and
            // MenuLowerLimit from the bottom; it must be set before the base reset so subclasses
            // see it.
            MenuRectangle = new Rectangle(0, MenuUpperLimit, ResolutionCalculator.ScreenSize.Width,
                ResolutionCalculator.ScreenSize.Height - MenuUpperLimit - MenuLowerLimit);
            base.Reset();
        }

        public override void Update(GameTime gameTime)
        {
            // Touches are handled before the tab check and the base update in every frame.
            CheckForTouchInteraction();
            CheckTabBar();
            base.Update(gameTime);
        }
    }
}
