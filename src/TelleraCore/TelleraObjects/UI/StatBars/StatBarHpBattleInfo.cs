/*
 * Shows HP in the battle info panel by revealing its texture from the right edge. The visible part
 * is always the right-hand portion of the texture, chosen by moving the source rectangle's X
 * rather than growing a width from zero. The background's SourceRect and the strip's TopBarRect
 * move together, one pixel per Update, toward the width that matches current HP. For flipped bars
 * the origin shifts by the same amount so the bar stays anchored. After base.Update,
 * UpdatePosition copies the strip rectangle back onto SourceRect, and UpdateColour paints the
 * background in the strip's colour with a white icon.
 */
using System;
using Tellera.GameFramework;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.StatBars
{
    public class StatBarHpBattleInfo : StatBar
    {
        public const string TopTextureKey = "BattleInfoHpBarTexture";
        public const string BottomTextureKey = "BattleInfoHpBarTexture";

        public StatBarHpBattleInfo(TelleraMainGame game, Vector2 position, CreatureObject creature, bool flippedTexture, bool animateStatBar) :
            base(game, position, game.Textures[TopTextureKey], game.Textures[BottomTextureKey], creature, BarType.Hp)
        {
            // Flipping comes before SetInitialSize, which reads FlippedTexture, and before
            // StatBarIcon is assigned, so the icon's 2 px nudge points the right way.
            if (flippedTexture)
            {
                FlipTexture();
            }
            SetOrigin(flippedTexture);
            SetInitialSize(creature, animateStatBar);

            StatBarIcon = game.Textures["BattleInfoHpBarIcon"];
        }

        private void SetOrigin(bool flipped)
        {
            if (flipped)
            {
                // The origin is the middle of the left edge, or the middle of the right edge when
                // flipped.
                Origin = new Vector2(SpriteTexture.Width, SpriteTexture.Height/2f);
            }
            else
            {
                Origin = new Vector2(0, SpriteTexture.Height/2f);
            }
        }

        protected void SetInitialSize(CreatureObject creature, bool animateHpBar)
        {
            var percentageFull = creature.Hp.GetPercentage();
            var xValue = Convert.ToInt32(SpriteTexture.Width*percentageFull);

            // Without animation the bar shows current HP at once. For example, 100 px at 0.6 moves
            // X right by 40 and sets the width to 60. Flipped bars pull OriginX in by the same
            // hidden 40.
            if (!animateHpBar)
            {
                TopBarRect.X = SourceRect.X += SpriteTexture.Width - xValue;
                TopBarRect.Width = SourceRect.Width = xValue;
                if (FlippedTexture)
                {
                    OriginX -= (SpriteTexture.Width - xValue);
                }                
            }
            else
            {
                // With animation both rectangles start empty, with X at the full width and width
                // 0, and UpdateWidth grows them frame by frame.
                TopBarRect.X = SourceRect.X = SpriteTexture.Width;
                TopBarRect.Width = SourceRect.Width = 0;
                if (FlippedTexture)
                {
                    OriginX -= SpriteTexture.Width;
                }                
            }
        }

        protected override void UpdateWidth(float percentage)
        {
            // X value at which the visible width equals the HP fraction. For example, 100 px at
            // 0.25 gives 75, so X moves toward 75 and the width toward 25.
            var barWidthNeeded = SpriteTexture.Width - (SpriteTexture.Width*percentage);
            if (SourceRect.X < barWidthNeeded)
            {
                // The post-increment assigns the old X, and the TopBarRect.X++ below brings it to
                // match SourceRect, so both rectangles end one pixel further right.
                TopBarRect.X = SourceRect.X++;
                SourceRect.Width--;
                TopBarRect.X++;
                TopBarRect.Width--;
                if (FlippedTexture)
                {
                    OriginX -= 1;
                }
            }
            if (SourceRect.X > barWidthNeeded)
            {
                SourceRect.X--;
                SourceRect.Width++;
                TopBarRect.X--;
                TopBarRect.Width++;
                if (FlippedTexture)
                {
                    OriginX += 1;
                }
            }
        }

        private void UpdatePosition()
        {
            // The flipped-bar offset set by UpdateStatStatus is cleared, because this class
            // anchors flipped bars through OriginX.
            TopBarTextureOriginAlteration = Vector2.Zero;
            SourceRect.X = TopBarRect.X;
            SourceRect.Width = TopBarRect.Width;
        }

        private void UpdateColour()
        {
            // The background takes the strip's colour at 60% opacity, and the icon is reset to
            // white over the colour SetBarColour gave it.
            SpriteColour = BottomBarColour;
            StatBarIconColour = Color.White;
        }                

        public override void Update(GameTime gameTime)
        {
            // The base update runs first so that these overrides win for the frame's draw.
            base.Update(gameTime);            
            UpdatePosition();            
            UpdateColour();
        }
    }
}
