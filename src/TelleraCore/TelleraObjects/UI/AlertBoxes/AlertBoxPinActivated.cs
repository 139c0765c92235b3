/*
 * Announces an activated badge. The base box gets the title and the badge. This class draws the
 * badge's negative activation text in dark red with its positive text in dark green directly
 * beneath, both centred on their positions. The gamepad Back button also closes the box.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    internal class AlertBoxPinActivated : AlertBox
    {
        readonly string _textNegative;
        string _textPositive;

        private const float TextScaleConst = 0.5f;

        public AlertBoxPinActivated(TelleraMainGame game, ItemBadge pin)
            : base(game, "", "Activated!", "", pin)
        {
            _textNegative = pin.ActivationTextNegative;
            _textPositive = pin.ActivationTextPositive;
        }

        private Vector2 TextNegativePosition { get { return Position + new Vector2(0, 50 * TextScale.Y); } }
        /// <summary>
        /// The positive text sits one scaled negative-text height below the negative text. At scale
        /// 1 TextScale is 0.5, so if the negative text measures 40 high, the centres are at Y+25
        /// and Y+45.
        /// </summary>
        private Vector2 TextPositivePosition { get { return TextNegativePosition + new Vector2(0, GameHost.GameFont.MeasureString(_textNegative).Y * TextScale.Y); ; } }
        private Vector2 TextScale { get { return Scale * TextScaleConst; } }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(GameHost.GameFont, _textNegative, TextNegativePosition, Color.DarkRed, 0, TextureCalculator.TextCentre(GameHost.GameFont, _textNegative), TextScale, EffectForSprite, LayerDepth - TextLayerDepthAlteration);
            spriteBatch.DrawString(GameHost.GameFont, _textPositive, TextPositivePosition, Color.DarkGreen, 0, TextureCalculator.TextCentre(GameHost.GameFont, _textPositive), TextScale, EffectForSprite, LayerDepth - TextLayerDepthAlteration);
            base.Draw(gameTime, spriteBatch);
        }

        public override void Update(GameTime gameTime)
        {
            // This is checked each frame for player one, and the dismissal runs before the base
            // update.
            if ((GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed))
                DismissAlertBox();
            base.Update(gameTime);
        }
    }
}
