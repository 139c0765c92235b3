/*
 * Shop entry button that shows the user's gold beside a coin and switches the game to shop mode
 * when clicked. The shown figure moves toward the user's actual gold by one unit per Update, so
 * changes count up or down rather than jump. The text is reformatted only when the shown value
 * moves. Coin and text positions and scales are recomputed from Position and Scale on each Draw.
 */
using Tellera.GameFramework;
using Tellera.TelleraCore.TelleraModes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    /// <summary>
    /// Shop button
    /// </summary>
    public class ShopButton : ButtonObject
    {
        readonly TelleraMainGame _game;
        readonly NpcObject _user;

        string _goldText;
        /// <summary>
        /// The value currently shown. It starts equal to user.Gold and steps by 1 per Update until
        /// it matches.
        /// </summary>
        int _displayedGoldValue;

        readonly Texture2D _coinTexture;

        const float CoinScaleConst = 0.5f;

        readonly Vector2 _coinOrigin;

        const float TextScaleConst = 0.7f;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShopButton" /> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="position">The position.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="layerDepth"></param>
        /// <param name="user">The user.</param>
        public ShopButton(TelleraMainGame game, Vector2 position, Texture2D texture, float layerDepth, NpcObject user) : base(game, position, texture)
        {
            _game = game;
            _user = user;

            LayerDepth = layerDepth;

            _coinTexture = game.Textures["CoinButton"];
            // A centre origin makes CoinPosition mark the coin's centre.
            _coinOrigin = new Vector2(_coinTexture.Width / 2f, _coinTexture.Height / 2f);

            _displayedGoldValue = user.Gold;
            _goldText = FormatGoldNumber(_displayedGoldValue);
        }

        private Vector2 CoinPosition
        {
            get
            {
                // Offset of half the scaled button width minus one scaled coin width. Example: a
                // 200-wide button and a 32-wide scaled coin give +68 in X.
                return Position + new Vector2(SizeWithScale.X / 2 - CoinSize.X, 0);
            }
        }

        private Vector2 CoinScale
        {
            get
            {
                return Scale * CoinScaleConst;
            }
        }

        private Vector2 CoinSize
        {
            get
            {
                // Example: a 64x64 coin at Scale 1 is 32x32 once CoinScale of 0.5 is applied.
                return new Vector2(_coinTexture.Width * CoinScale.X, _coinTexture.Height * CoinScale.Y);
            }
        }

        private Vector2 GoldTextPosition
        {
            get
            {
                // The (20, 8) offset scales with the text. At Scale 1 it becomes (14, 5.6).
                return Position + new Vector2(20, 8) * GoldTextScale;
            }
        }

        private Vector2 GoldTextScale
        {
            get
            {
                return Scale * TextScaleConst;
            }
        }

        private Vector2 GoldTextOrigin
        {
            get
            {
                // The origin is at the right edge and half height, so the text is right-aligned
                // and vertically centred on GoldTextPosition and grows leftward as digits are
                // added.
                Vector2 goldSize = GameHost.GameFont.MeasureString(_goldText);
                return new Vector2(goldSize.X, goldSize.Y / 2f);
            }
        }

        private static string FormatGoldNumber(int amount)
        {
            // Invariant N0 gives comma group separators and no decimals. Example: 12345 becomes
            // "12,345".
            return string.Format(CultureInfo.InvariantCulture, "{0:N0}", amount);
        }

        private void UpdateGoldDisplay(NpcObject user)
        {
            // Example: a gap of 500 takes 500 updates to close, about 8 seconds at 60 updates a
            // second.
            if (_displayedGoldValue == user.Gold)
            {
                return;
            }
            if (_displayedGoldValue > user.Gold)
            {
                _displayedGoldValue--;
            }
            else if (_displayedGoldValue < user.Gold)
            {
                _displayedGoldValue++; 
            }

            _goldText = FormatGoldNumber(_displayedGoldValue);
        }

        /// <summary>
        /// Clicks the action.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void ClickAction(GameTime gameTime)
        {
            _game.SetGameMode<ModeShop>();
            base.ClickAction(gameTime);
        }

        /// <summary>
        /// Updates the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(GameTime gameTime)
        {
            UpdateGoldDisplay(_user);
            base.Update(gameTime);
        }

        /// <summary>
        /// Renders this instance.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (_coinTexture != null)
            {
                // The coin and text use SpriteColour, so tinting the button tints them too.
                spriteBatch.Draw(_coinTexture,
                    CoinPosition,
                    new Rectangle(0, 0, _coinTexture.Width, _coinTexture.Height),
                    SpriteColour,
                    0,
                    _coinOrigin,
                    CoinScale,
                    SpriteEffects.None,
                    LayerDepth - 0.01f);
            }

            if (_goldText != null)
            {
                spriteBatch.DrawString(GameHost.GameFont,
                    _goldText,
                    GoldTextPosition,
                    SpriteColour,
                    0f,
                    GoldTextOrigin,
                    GoldTextScale,
                    SpriteEffects.None,
                    LayerDepth - 0.01f);
            }

            base.Draw(gameTime, spriteBatch);
        }
    }
}
