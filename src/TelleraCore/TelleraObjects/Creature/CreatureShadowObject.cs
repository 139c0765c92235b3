/*
 * Shadow sprite for a creature. It uses a single 300x80 frame with a centred origin and is placed
 * at the creature's ShadowPosition. It is flipped vertically, scaled to 55% of the creature's
 * scale and drawn at 66% opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tellera.GameFramework;
using Tellera.GameFramework.SpriteObjects;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class CreatureShadowObject : AnimatedSpriteObject
    {
        private const float ShadowScale = 0.55f;
        private const string TextureName = "CreatureShadow";
        private const int FrameSizeX = 300;
        private const int FrameSizeY = 80;
        private const int FrameNumberX = 1;
        private const int FrameNumberY = 1;

        public CreatureShadowObject(GameHost game, CreatureObject creature) : base(game, Vector2.Zero, game.Textures[TextureName], new Point(FrameSizeX, FrameSizeY), new Point(FrameNumberX, FrameNumberY))
        {
            Origin = new Vector2(FrameSizeX / 2f, FrameSizeY / 2f);
            // A depth 0.01 larger than the creature's puts the shadow behind it under BackToFront
            // sorting.
            LayerDepth = creature.LayerDepth + 0.01f;
            // Position and scale are copied once at construction; Update only defers to the base
            // class and does not follow the creature.
            SetPosition(creature.ShadowPosition);
            EffectForSprite = SpriteEffects.FlipVertically;
            SetScale(creature.Scale * ShadowScale);
            SetOpacity(0.66f);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
