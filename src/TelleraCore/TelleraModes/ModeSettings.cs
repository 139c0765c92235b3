/*
 * The settings screen rebuilds its objects every time it is entered: a centred title, a back
 * button in the top-left corner and one settings item for sound-effects volume. Each frame, a
 * single new touch on a settings item moves that item to its next value. On leaving the screen,
 * the stored sound-effects volume is read back and applied to the global SoundEffect master
 * volume, so a change only takes effect on exit. The gamepad Back button switches to ModeTellera.
 */
#region Using Directives

using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeSettings : GameModeBase
    {
        private readonly TelleraMainGame _game;

        /// <summary>
        /// Keeps the concrete game type so its textures, sprite batch and sprite lookup can be
        /// reached without casting.
        /// </summary>
        public ModeSettings(TelleraMainGame game) : base(game)
        {
            _game = game;
        }

        public override void Reset()
        {
            base.Reset();

            // Setup some text for the title, and set its position to the top centre of the screen.
            SpriteObject sprite = new TextObject(_game, GameHost.GameFont,
                new Vector2(_game.GraphicsDevice.Viewport.Bounds.Width / 2, 50), "Settings",
                TextObject.TextAlignment.Center, TextObject.TextAlignment.Center);
            // Set it's colour and scale
            sprite.SpriteColour = Color.White;
            sprite.Scale = new Vector2(1);
            // The title's x is half the viewport width, so on an 800-pixel-wide screen it is
            // centred at (400, 50) because it is centre-aligned on both axes.
            GameObjects.Add(sprite);

            // Generate a back button
            var backButton = new ButtonObject(_game, new Vector2(50, 50), _game.Textures["Back"])
                             {
                                 SourceRect = new Rectangle(0, 0, 100, 100),
                                 Origin = new Vector2(50, 50),
                             };
            // With a 100x100 source rectangle and origin (50, 50), the position is the button's
            // centre, so placing it at (50, 50) puts its top-left corner at the screen corner.
            GameObjects.Add(backButton);


            // The key "SoundEffectsVolume" must match the key Deactivate reads; the item starts at
            // "1" and offers only "0" and "1".
            sprite = new SettingsItemObject(_game,
                GameHost.GameFont,
                new Vector2(60, 310), 0.5f,
                "SoundEffectsVolume",
                "Sound effects volume", "1", new string[] {"0", "1"}) {Scale =  new Vector2(0.5f)};

            GameObjects.Add(sprite);


        }

        public override void Activate()
        {
            base.Activate();
            // Reset runs after the base activation, so the screen's objects are rebuilt on every
            // entry.
            Reset();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // If no value is stored under the key, 1.0 is used.
            SoundEffect.MasterVolume = CurrentGame.GameSettings.GetValue("SoundEffectsVolume", 1.0f);

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Capture the current touch states...
            var tc = TouchPanel.GetState();

            // A tap on a settings item moves it to its next value.
            if (tc.Count == 1)
            {
                // Only the Pressed state is handled, so a finger held down does not step the value
                // again on every frame.
                if (tc[0].State == TouchLocationState.Pressed)
                {
                    // The cast with "as" turns any other sprite, or no sprite, into null, and that
                    // touch is then ignored.
                    var settingsItemObject = _game.GetSpriteAtPoint(tc[0].Position) as SettingsItemObject;
                    if (settingsItemObject != null)
                    {
                        settingsItemObject.SelectNextValue();
                    }
                }
            }

            // This is for Android Users.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                _game.SetGameMode<ModeTellera>();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            _game.GraphicsDevice.Clear(GameColours.TextColour);

            // Sprites and text share one Begin/End pair, and every Begin must be matched by End
            // before the next frame.
            _game.Sprites.Begin();

            _game.DrawSprites(gameTime, _game.Sprites);
            _game.DrawText(gameTime, _game.Sprites);

            _game.Sprites.End();
        }
    }
}
