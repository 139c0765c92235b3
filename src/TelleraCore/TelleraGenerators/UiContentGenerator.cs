/*
 * Builds shared menu widgets (a shop button, back buttons, and top and bottom frame decorators)
 * from textures and sounds that ContentLoader has already cached. Their positions are set from
 * ResolutionCalculator's screen size and padding. Generate methods return a new object. Show
 * methods create one and add it to game.GameObjects, so each Show call adds another instance.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Tellera.GameFramework.SpriteObjects;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class UiContentGenerator
    {
        /// <summary>
        /// Layer depths shared with other screens; the decorators (.49) and the plain back button
        /// (.4) use values between MenuLayerDepth and SuperMenuLayerDepth.
        /// </summary>
        public const float MenuLayerDepth = 0.5f;
        const float SuperMenuLayerDepth = 0.3f;
        public const float FaderDepth = 0.22f;
        public const byte TabBarPadding = 10;

        /// <summary>
        /// Places the point half the texture in from the bottom-left corner, then ScreenPadding
        /// right and up: a 100x100 texture, screen height 1080 and padding 20 give (70, 1010).
        /// </summary>
        static Vector2 GetBackButtonPosition(Texture2D backTexture)
        {
            return new Vector2(backTexture.Width / 2f, ResolutionCalculator.ScreenSize.Height - backTexture.Height / 2f) + new Vector2(ResolutionCalculator.ScreenPadding, -ResolutionCalculator.ScreenPadding);
        }

        /// <summary>
        /// Bottom-right counterpart, where the single-value Vector2 subtracts ScreenPadding from
        /// both axes: screen 1920x1080, texture 200x80 and padding 20 give (1800, 1020).
        /// </summary>
        static Vector2 GetShopButtonPosition (Texture2D shopButtonTexture)
        {
            return new Vector2(ResolutionCalculator.ScreenSize.Width, ResolutionCalculator.ScreenSize.Height) - new Vector2(shopButtonTexture.Width / 2f, shopButtonTexture.Height / 2f) - new Vector2(ResolutionCalculator.ScreenPadding);
        }

        public static void ShowShopButton(TelleraMainGame game, bool enabled)
        {
            var shopButton = GenerateShopButton(game);
            shopButton.Enabled = enabled;

            game.GameObjects.Add(shopButton);    
        }

        public static void ShowShopButton(TelleraMainGame game)
        {
            game.GameObjects.Add(GenerateShopButton(game));
        }

        /// <summary>
        /// Needs "ButtonRectangle" and "CoinSound" already cached by
        /// ContentLoader.LoadTelleraTextures and LoadSounds; the button receives DataManager.User
        /// and is drawn at SuperMenuLayerDepth.
        /// </summary>
        public static ShopButton GenerateShopButton(TelleraMainGame game)
        {
            var shopButtonTexture = game.Textures["ButtonRectangle"];
            Vector2 position = GetShopButtonPosition(shopButtonTexture);
            var sound = game.SoundEffects["CoinSound"];
            return new ShopButton(game, position, shopButtonTexture, SuperMenuLayerDepth, DataManager.User)
            {
                ClickSound = sound
            };
        }

        /// <summary>
        /// Plain back button at depth .4 with no navigation target; the overload below uses the
        /// same texture, icon, sound and position but returns a NavButton.
        /// </summary>
        public static ButtonObject GenerateBackButton(TelleraMainGame game)
        {
            var backButtonTexture = game.Textures["ButtonRound"];
            var backButtonIcon = game.Textures["ButtonIconBack"];
            var sound = game.SoundEffects["DenySound"];

            Vector2 position = GetBackButtonPosition(backButtonTexture);

            return new ButtonObject(game, position, backButtonTexture)
                                 {
                                     LayerDepth = .4f,
                                     SpriteIcon = backButtonIcon,
                                     ClickSound =  sound
                                 };
        }

        /// <summary>
        /// Returns a NavButton carrying the location to navigate to, drawn at SuperMenuLayerDepth
        /// instead of .4.
        /// </summary>
        public static ButtonObject GenerateBackButton(TelleraMainGame game, NavigationManager.NavigationLocations navigationLocation)
        {
            var backButtonTexture = game.Textures["ButtonRound"];
            var backButtonIcon = game.Textures["ButtonIconBack"];
            var sound = game.SoundEffects["DenySound"];

            Vector2 position = GetBackButtonPosition(backButtonTexture);

            return new NavButton(game, position, backButtonTexture)
                                 {
                                     LayerDepth = SuperMenuLayerDepth,
                                     SpriteIcon = backButtonIcon,
                                     NavigationLocation = navigationLocation,
                                     ClickSound = sound
                                 };
        }

        public static void ShowMenuDecorators(TelleraMainGame game)
        {
            ShowTopMenuDecorator(game);
            ShowBottomMenuDecorator(game);
        }

                    /// <summary>
                    /// Both decorators use the TopMenuDecorator texture. The bottom one is flipped
                    /// vertically, its origin is moved to its bottom-left and it is positioned on
                    /// the screen's bottom edge so it extends upward, then scaled 1.1. The top one
                    /// keeps origin and position at zero and is scaled 1.2.
                    /// </summary>
                    static SpriteObject GenerateMenuDecorator(TelleraMainGame game, bool top)
            {
                var decoratorTexture = game.Textures["TopMenuDecorator"];
                var decorator = new SpriteObject(game, Vector2.Zero, decoratorTexture) { LayerDepth = .49f };
                if (!top)
                {
                    decorator.Origin = new Vector2(0, decoratorTexture.Height);
                    decorator.SetPosition(new Vector2(0, ResolutionCalculator.ScreenSize.Height));
                    decorator.EffectForSprite = SpriteEffects.FlipVertically;
                    decorator.Scale = new Vector2(1.1f);
                }
                else
                {
                    decorator.Origin = Vector2.Zero;
                    decorator.Scale = new Vector2(1.2f);
                }
                return decorator;
            }
            public static void ShowTopMenuDecorator(TelleraMainGame game)
            {
                game.GameObjects.Add(GenerateMenuDecorator(game, true));
            }

            public static void ShowBottomMenuDecorator(TelleraMainGame game)
            {
                game.GameObjects.Add(GenerateMenuDecorator(game, false));
            }

            public static void ShowBackButton(TelleraMainGame game)
            {
                game.GameObjects.Add(GenerateBackButton(game));
            }
    }
}
