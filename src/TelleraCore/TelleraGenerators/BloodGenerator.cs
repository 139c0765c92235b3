/*
 * Builds a blood-splatter sprite next to a creature and sets it to fade out and remove itself. It
 * picks a random offset, rotation and scale, then sets the layer, anchor, tint and flip from the
 * way the creature faces. The short overload limits the rotation to ±π/4. Colour depends on the
 * creature's key and, for the user's creature, on whether it is an egg or foetus. All randomness
 * comes from RandomNumberCalculator, so repeated calls give different sprites.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class BloodGenerator
    {
        /// <summary>
        /// Quarter of π (45 degrees), used as the default half-width of the spatter's rotation
        /// range.
        /// </summary>
        public const float FourthCircle = ((float) Math.PI)/4;

        public static SpriteObject GenerateBloodSpatter(GameHost game, CreatureObject creature)
        {
            return GenerateBloodSpatter(game, creature, -FourthCircle, FourthCircle);
        }

        public static SpriteObject GenerateBloodSpatter(GameHost game, CreatureObject creature, float angleMin, float angleMax)
        {
            // Integer division, so a height of 120 gives padding 30 and a vertical offset drawn
            // from RandomNext(20, 31).
            var yPositionPadding = creature.SourceRect.Height/4;
            var yPosition = RandomNumberCalculator.RandomNext(20, yPositionPadding + 1);
            var position = creature.StatNotificationPosition;

            position.Y += yPosition;
            // Float division: a quarter of the sprite width, added to X normally and subtracted
            // when the creature is AnimatedBack.
            var xPositionPadding = creature.SourceRect.Width/4f;
            if (creature.AnimatedBack)
            {
                position.X -= xPositionPadding;
            }
            else
            {
                position.X += xPositionPadding;
            }

            var rotation = RandomNumberCalculator.RandomNext(angleMin, angleMax);
            var spriteObject = ConstructBloodSplatter(game, position, rotation);

            float layerDepth;
            Vector2 origin;

            // The two facings put the splatter 0.01 layer depth on opposite sides of the creature.
            // The origin sits at the left-middle of the texture for AnimatedBack and at the
            // right-middle otherwise, so the rotation pivots around that edge.
            if (creature.AnimatedBack)
            {
                layerDepth = creature.LayerDepth + 0.01f;
                origin = new Vector2(0,spriteObject.SpriteTexture.Height/2f);
            }
            else
            {
                layerDepth = creature.LayerDepth - 0.01f;
                origin = new Vector2(spriteObject.SpriteTexture.Width,spriteObject.SpriteTexture.Height/2f);
            }

            spriteObject.LayerDepth = layerDepth;
            spriteObject.Origin = origin;

            // Replaces the red tint that ConstructBloodSplatter already applied.
            spriteObject.SetColour(GetBloodColour(creature));

            // On half of the calls this effect is kept. On the other half it is overwritten below
            // with a flip that depends only on facing.
            spriteObject.EffectForSprite = RandomlySelectSpriteEffect(creature);

            if (!RandomNumberCalculator.RandomBool())
            {
                return spriteObject;
            }

            if (creature.AnimatedBack)
            {
                spriteObject.EffectForSprite = SpriteEffects.FlipVertically;
            }
            else
            {
                spriteObject.EffectForSprite = SpriteEffects.FlipHorizontally;
            }

            return spriteObject;
        }

        /// <summary>
        /// An AnimatedBack creature always gets FlipVertically. Otherwise the result is
        /// FlipHorizontally or None, with equal odds.
        /// </summary>
        private static SpriteEffects RandomlySelectSpriteEffect(CreatureObject creature)
        {
            if (!RandomNumberCalculator.RandomBool())
            {
                return creature.AnimatedBack ? SpriteEffects.FlipVertically : SpriteEffects.FlipHorizontally;
            }

            return creature.AnimatedBack ? SpriteEffects.FlipVertically : SpriteEffects.None;
        }

        private static Color GetBloodColour(CreatureObject creature)
        {
            var bloodColour = GameColours.RedBlood;

            // Only key "grump002" can bleed green. For a non-user creature that is always the
            // case. For the user's creature it happens only once it is neither an egg nor a
            // foetus. Every other key stays red.
            switch (creature.Key)
            {
                case "grump002":
                    if (creature.IsUserCreature)
                    {
                        if(!creature.IsFoetus && !creature.IsEgg)
                        {
                            //only change colour when neither an egg nor a foetus.
                            bloodColour = GameColours.GreenBlood;
                        }
                    }
                    else
                    {
                        bloodColour = GameColours.GreenBlood;
                    }
                    break;
                default:
                    bloodColour = GameColours.RedBlood;
                    break;
            }

            return bloodColour;
        }

        private static SpriteObject ConstructBloodSplatter(GameHost game, Vector2 position, float rotation)
        {
            var splatterTexture = game.Textures["BloodSplatter"];
            // The texture comes from the "BloodSplatter" entry. Fade-out starts at creation, so
            // the sprite removes itself without the caller doing anything more.
            var spriteClass = new SpriteObject(game, position, splatterTexture) { Angle = rotation, OpacityWeight = 0.05f };
            spriteClass.SetColour(GameColours.RedBlood);

            spriteClass.FadeOutAndDestroyObject();

            // The same random factor from 0.5 to 1.5 is used for both axes, so the splatter keeps
            // its proportions.
            var scale = RandomNumberCalculator.RandomNext(0.5f, 1.5f);
            spriteClass.SetScale(new Vector2(scale));

            // This horizontal flip is overwritten by GenerateBloodSpatter when it assigns
            // EffectForSprite.
            if (!RandomNumberCalculator.RandomBool())
            {
                return spriteClass;
            }

            spriteClass.EffectForSprite = SpriteEffects.FlipHorizontally;
            return spriteClass;
        }
    }
}
