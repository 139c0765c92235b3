/*
 * Sprite that writes a creature's level on itself at a small offset. The level is captured once as
 * invariant-culture text. The offset is scaled with the sprite, and the text is centred on the
 * offset point at a depth value 0.01 below the sprite's.
 */
using System.Globalization;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Battle
{
    class BattleInfoLevelIndicator : SpriteObject
    {
        const float TextScale = 1f;
        readonly Vector2 _levelPositionAdjust = new Vector2(2f, 4f);
        readonly string _creatureLevel;

        public BattleInfoLevelIndicator(TelleraMainGame game, Vector2 position, Texture2D spriteTexture, Vector2 scale, CreatureObject creature) : base(game, position, spriteTexture)
        {
            // The level is read once here, so later level changes do not update the text.
            _creatureLevel = creature.Level.ToString(CultureInfo.InvariantCulture);

            SetScale(scale);

            // Scales the (2, 4) offset with the sprite so the text keeps its place. Example: scale
            // (2, 2) gives (4, 8).
            _levelPositionAdjust *= scale;
        }

        private Vector2 LevelTextScale
        {
            get
            {
                return Scale * TextScale;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The origin from TextCentre centres the string on Position plus the offset, and the
            // text scales with the sprite.
            spriteBatch.DrawString(GameHost.GameFont,
                _creatureLevel,
                Position + _levelPositionAdjust,
                Color.White,
                0,
                TextureCalculator.TextCentre(GameHost.GameFont, _creatureLevel),
                LevelTextScale,
                SpriteEffects.None,
                LayerDepth - 0.01f);

            base.Draw(gameTime, spriteBatch);
        }
    }
}
