/*
 * Builds and runs the main bottom menu. It has three top-level buttons: a user button on the left,
 * an adventure button in the centre and a care button on the right. Each one opens its own row of
 * sub-buttons. The constructor builds everything into SubMenuDictionary, keyed by the top-level
 * button. Update reveals the three top buttons one at a time, refreshes the care face, and toggles
 * a submenu when its top button finishes a click. Any touch that misses the open submenu closes it
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Menus
{
    public class MenuTellera : GameObjectBase
    {
        private readonly TelleraMainGame _telleraGame;
        private readonly CreatureObject _creature;
        /// <summary>
        /// These top-level buttons are static, so each new MenuTellera overwrites them for every
        /// instance; the care frame rectangle is static too.
        /// </summary>
        private static ClickableObject _buttonUser;
        private static ClickableObject _buttonAdventure;
        private static NavButton _buttonInfo;
        private static ClickableObject _buttonCare;
        private static Rectangle _careRect;
        /// <summary>
        /// Index of the next top-level button ShowMenu reveals; goes 0, 1, 2 and stops the reveal
        /// once it passes 2.
        /// </summary>
        private byte _menuKey;
        private const short MenuTick = 150;
        private const int SlideAmount = 110;
        /// <summary>
        /// Starts at MenuTick so the first Update reveals the first button straight away instead of
        /// waiting 150 ms.
        /// </summary>
        private int _menuTimer = MenuTick;
        private bool _showMenu = true;
        /// <summary>
        /// Maps each top-level button to the sub-buttons it opens. SlideButtons and the touch check
        /// walk every entry, and ShowMenu picks keys by position in its enumeration.
        /// </summary>
        public readonly Dictionary<ClickableObject, List<ClickableObject>> SubMenuDictionary = new Dictionary<ClickableObject, List<ClickableObject>>();

        public MenuTellera(TelleraMainGame game) : base(game)
        {
            _telleraGame = game;
            _creature = DataManager.Creature;
            GenerateMenu(game);
        }

        /// <summary>
        /// Clears and refills SubMenuDictionary, so calling it again rebuilds the menus instead of
        /// duplicating keys.
        /// </summary>
        private void GenerateMenu(TelleraMainGame game)
        {
            var userMenu = new List<ClickableObject>();
            var adventureMenu = new List<ClickableObject>();
            var careMenu = new List<ClickableObject>();
            SubMenuDictionary.Clear();

            var buttonBagTexture = game.Textures["BagButton"];
            var buttonShopTexture = game.Textures["GoldBagButton"];
            var buttonExploreTexture = game.Textures["EyeButton"];
            var buttonAdventureTexture = game.Textures["SwordButton"];
            var buttonCareTexture = game.Textures["Faces"];
            var buttonInfoTexture = game.Textures["CreatureIconDecorator"];
            var buttonInfoIconTexture = _creature.Icon;

            var buttonGenericTexture = game.Textures["ButtonRound"];
            var buttonUserTexture = game.Textures["ButtonIconUser"];
            var buttonAdventureIconTexture = game.Textures["ButtonIconStar"];

            // All positions are sized from the bag texture, and the side margin is a tenth of the
            // screen width in integer division. For example, a 480-wide screen gives a margin of
            // 48.
            var buttonSize = new Point(buttonBagTexture.Width, buttonBagTexture.Height);
            var screenMargin = ResolutionCalculator.ScreenSize.Width/10;

            // Left slot: half a button plus the margin in from the left edge. All three slots
            // share one Y, half a button plus the margin up from the bottom.
            var margin = new Vector2(buttonSize.X/2 + screenMargin, ResolutionCalculator.ScreenSize.Height - (buttonSize.Y/2f) - (screenMargin));

            var buttonUserPosition = margin;
            var buttonBagPosition = new Vector2(ResolutionCalculator.ScreenSize.Width/2f, ResolutionCalculator.ScreenSize.Height - (buttonSize.Y/2f) - (screenMargin));
            var buttonShopPosition = new Vector2((ResolutionCalculator.ScreenSize.Width - (buttonSize.X/2) - (screenMargin)), ResolutionCalculator.ScreenSize.Height - (buttonSize.Y/2f) - (screenMargin));
            
            var buttonUserIcon = DataManager.User.UserIcon;

            _buttonUser = new ClickableObject(game, buttonUserPosition, buttonUserIcon.SpriteTexture) { SpriteIcon = buttonUserIcon.SpriteIcon, LayerDepth = GameLayers.MenuLayerDepth };
            _buttonUser.SetColour(buttonUserIcon.ColourTarget);

            SubMenuDictionary.Add(_buttonUser, userMenu);

            // Submenu buttons use depth 0.49 rather than the menu layer constant; they are only
            // made visible by SlideButtons.
            var buttonUser =
                new NavButton(game, buttonUserPosition, buttonGenericTexture)
                {
                    SpriteIcon = buttonUserTexture,
                    LayerDepth = 0.49f,
                    NavigationLocation = NavigationManager.NavigationLocations.ModeUserInfo
                };
            userMenu.Add(buttonUser);

            var buttonBag =
                new NavButton(game, buttonBagPosition, buttonBagTexture)
                {
                    LayerDepth = 0.49f,
                    NavigationLocation = NavigationManager.NavigationLocations.ModeBag,
                    ClickSound = game.SoundEffects["BagSound"]
                };
            userMenu.Add(buttonBag);

            var buttonShop =
                new NavButton(game, buttonShopPosition, buttonShopTexture)
                {
                    LayerDepth = 0.49f,
                    NavigationLocation = NavigationManager.NavigationLocations.ModeShop,
                    ClickSound = game.SoundEffects["CoinSound"]
                };
            userMenu.Add(buttonShop);

            // The adventure button shares the bag's centre slot. Its sub-buttons sit 100 pixels
            // either side of that centre.
            _buttonAdventure = new ClickableObject(game, buttonBagPosition, buttonGenericTexture){ SpriteIcon = buttonAdventureIconTexture, LayerDepth = GameLayers.MenuLayerDepth};
            _buttonAdventure.SetOpacity(1);
            SubMenuDictionary.Add(_buttonAdventure, adventureMenu);

            var buttonBattle =
                new AdventureButton(game, buttonBagPosition + new Vector2(-100, 0), buttonAdventureTexture,
                    AdventureButton.AdventureTypes.Battle)
                {LayerDepth = 0.49f, ClickSound = game.SoundEffects["SwordSound"]};
            adventureMenu.Add(buttonBattle);

            var buttonExplore =
                new AdventureButton(game, buttonBagPosition + new Vector2(100, 0), buttonExploreTexture,
                    AdventureButton.AdventureTypes.Explore)
                { LayerDepth = 0.49f};
            adventureMenu.Add(buttonExplore);

            // The Faces texture is a strip of 100x100 frames. This selects the first frame, and
            // UpdateCareButton swaps it later.
            _careRect = new Rectangle(0, 0, 100, 100);
            _buttonCare = new ClickableObject(game, buttonShopPosition, buttonCareTexture) 
            {
                LayerDepth = GameLayers.MenuLayerDepth,
                SourceRect = _careRect,
                Origin = new Vector2(_careRect.Width/2f, _careRect.Height/2f)
            };
            _buttonCare.SetOpacity(1);

            var buttonFeed =
                new FeedButton(game, buttonBagPosition, DataManager.FeedButtonItem)
                {LayerDepth = 0.49f};
            careMenu.Add(buttonFeed);

            _buttonInfo = new NavButton(game, buttonShopPosition, buttonInfoTexture){ LayerDepth = 0.49f, SpriteIcon = buttonInfoIconTexture, NavigationLocation = NavigationManager.NavigationLocations.ModeCreatureInfo};
            // The creature-info button shares the care button's right-hand slot but is drawn at
            // half size.
            _buttonInfo.SetScale(new Vector2(0.5f));
            careMenu.Add(_buttonInfo);

            SubMenuDictionary.Add(_buttonCare, careMenu);
        }

        /// <summary>
        /// Toggles one submenu open or closed. It ignores the call while the selected button is
        /// still animating, so rapid clicks cannot start overlapping slides.
        /// </summary>
        private static void SlideButtons(ClickableObject selectedButton, Dictionary<ClickableObject, List<ClickableObject>> menuDictionary, int amount)
        {
            if (selectedButton.MoveAnimationOccurring) return;

            var submenu = new List<ClickableObject>();
            
            foreach (var menu in menuDictionary)
            {
                if (menu.Key != selectedButton)
                {
                    var otherButton = menu.Key;

                    // Opening a menu hides the other top-level buttons; closing it brings them
                    // back. The Focus value read here is still the old one.
                    if (!selectedButton.Focus)
                    {
                        otherButton.QuicklyDestroyObject();
                    }
                    else
                    {
                        otherButton.RecreateObject();
                    }
                }

                if (menu.Key == selectedButton)
                {
                    submenu = menu.Value;
                }
            }

            if (!selectedButton.Focus)
            {
                selectedButton.Focus = true;
                selectedButton.SlideUpObject(amount);
                // Each sub-button is put `amount` below its starting position, then slid up by
                // `amount`, so it rises from under the bar into place. For example, with 110 it
                // starts 110 pixels lower.
                foreach (var item in submenu)
                {
                    item.Position = item.InitialPosition + new Vector2(0, amount);
                    item.RecreateObject();
                    item.SlideUpObject(amount);
                }
            }
            else
            {
                selectedButton.Focus = false;
                selectedButton.SlideDownObject(amount);
                foreach (var item in submenu)
                {
                    item.SlideDownObject(amount);
                    // Closing also clears each sub-button's selection before hiding it, so it
                    // reopens unselected.
                    item.Selected = false;
                    item.QuicklyDestroyObject();
                }
            }
        }

        private static void ShowCannotAdventureBox(TelleraMainGame game)
        {
            // Shown in place of opening the adventure submenu when the creature is dead.
            var alertBox = new AlertBox(game, "You can't have Adventures", "You Monster") {SubDescription = "with a dead Tellera"};
            NotificationManager.AddNotification(alertBox);
        }

        /// <summary>
        /// Closes an open submenu when the screen is touched anywhere outside its sub-buttons. It
        /// does nothing with no touches or while paused.
        /// </summary>
        private void CheckForTouchInteraction(TelleraMainGame game)
        {
            if (game.Touches.Count <= 0)
            {
                return;
            }

            if (GameActionManager.GamePaused)
            {
                return;
            }

            foreach (var fMenu in SubMenuDictionary)
            {
                foreach (var button in fMenu.Value)
                {
                    foreach (var touch in game.Touches)
                    {
                        // A touch on any sub-button checked so far ends the whole check at once.
                        // That leaves the button's own click to act.
                        if (button.IsPointInObject(touch.Position) ) return;
                    }
                }
                // Only a focused, i.e. open, menu is slid back; closed ones are skipped.
                if (fMenu.Key.Focus)
                {
                    SlideButtons(fMenu.Key, SubMenuDictionary, SlideAmount);
                }
            }
        }

        /// <summary>
        /// Polls each top-level button's finished click and toggles that button's submenu. A dead
        /// creature gets an alert instead of the adventure menu.
        /// </summary>
        private void ManageButtons(TelleraMainGame game)
        {
            if (GameActionManager.GamePaused)
            {
                return;
            }

            if (_buttonUser.ActionComplete)
            {
                SlideButtons(_buttonUser, SubMenuDictionary, SlideAmount);
            }
            if (_buttonAdventure.ActionComplete)
            {
                if (!_creature.IsDead)
                {
                    SlideButtons(_buttonAdventure, SubMenuDictionary, SlideAmount);
                }
                else
                {
                    ShowCannotAdventureBox(game);
                }
            }
            if (_buttonCare.ActionComplete)
            {
                SlideButtons(_buttonCare, SubMenuDictionary, SlideAmount);
            }
        }

        /// <summary>
        /// Reveals one top-level button per 150 ms of game time by exploding it into view and
        /// adding it to the game's objects.
        /// </summary>
        private void ShowMenu(TelleraMainGame game, GameTime gameTime)
        {
            _menuTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (_menuTimer >= MenuTick)
            {
                // Subtracting instead of resetting carries the extra milliseconds forward. For
                // example, 160 leaves 10 toward the next tick.
                _menuTimer -= MenuTick;

                if (SubMenuDictionary == null) return;

                // Takes the key at position _menuKey in the dictionary's enumeration. After three
                // keys (indices 0 to 2) _showMenu turns off, so no fourth index is read.
                var button = SubMenuDictionary.ToList().ElementAt(_menuKey).Key;
                button.ExplodeObject();
                game.GameObjects.Add(button);
                _menuKey++;
                if (_menuKey > 2) _showMenu = false;
            }
        }

        /// <summary>
        /// Chooses the face frame from the creature's state, rebuilt on every Update.
        /// </summary>
        private void UpdateCareButton()
        {
            _careRect = new Rectangle(0, 0, 100, 100);

            // Later checks overwrite earlier ones, so the priority is: zero HP (frame at x=300),
            // then unhappy (x=200), then happiness at or below 5 (x=100), then the default (x=0).
            if (_creature.Happiness.GetValue() <= 5) _careRect = new Rectangle(100, 0, 100, 100);
            if (_creature.IsUnhappy) _careRect = new Rectangle(200, 0, 100, 100);
            if (_creature.Hp.GetValue() <= 0) _careRect = new Rectangle(300, 0, 100, 100);

            _buttonCare.SourceRect = _careRect;
        }

        /// <summary>
        /// The order is: reveal, then face refresh, then click handling, then the touch-to-close
        /// check. A click that opens a menu this frame is processed before the outside-touch check
        /// runs.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (_showMenu)
            {
                ShowMenu(_telleraGame, gameTime);
            }

            UpdateCareButton();

            ManageButtons(_telleraGame);
            CheckForTouchInteraction(_telleraGame);

            base.Update(gameTime);
        }
    }
}
