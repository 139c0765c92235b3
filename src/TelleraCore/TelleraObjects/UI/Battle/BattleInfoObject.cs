/*
 * Battle HUD panel for one creature that draws the creature's icon over the panel texture and
 * pulses each update. The constructor also creates an HP bar and a round button showing the level,
 * and adds both to game.GameObjects. It places them by offsets taken from the panel's scaled size.
 * For the user's creature the offsets go left instead of right, and the panel and level button are
 * flipped horizontally. The panel keeps no reference to these children, so the shared object list
 * owns them.
 */
using System.Globalization;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Battle
{
    public class BattleInfoObject : Tellera.GameFramework.SpriteObjects.SpriteObject
    {
        /// <summary>
        /// UserCreature mirrors the layout and flips the sprites. Enemy uses the offsets as
        /// computed.
        /// </summary>
        public enum Modes
        {
            UserCreature,
            Enemy
        }

        /// <summary>
        /// Depth step around the panel: the level button sits this much below LayerDepth, and the
        /// HP bar this much above.
        /// </summary>
        const float HpBarLayerDepthAlteration = 0.01f;

        Texture2D _creatureIcon;
        Rectangle _creatureIconRectangle;
        Vector2 _creatureIconOrigin;

        public BattleInfoObject(TelleraMainGame game, Vector2 position, Texture2D texture, CreatureObject creature, Modes mode, float layerDepth, bool animateHpBar, float scale) : base(game, position, texture)
        {
            // Set first because both child depths are derived from it.
            LayerDepth = layerDepth;

            bool changeEffect = mode == Modes.UserCreature;

            SetScale(scale);

            // The setter caches the icon's rectangle and centre origin for Draw.
            CreatureIcon = creature.Icon;

            //BATTLE INFO ROUND BUTTON
            Vector2 battleInfoTextureSize = new Vector2(SpriteTexture.Width, SpriteTexture.Height) * scale;

            Texture2D roundButtonTexture = game.Textures["ButtonRound"];

            float levelRoundButtonScale = 0.5f*scale;
            // The level button sits a third of the panel's scaled width and height from position.
            // Example: a 300x90 texture at scale 1 gives an offset of (100, 30).
            Vector2 levelRoundButtonPositionAdjust = new Vector2(battleInfoTextureSize.X / (3*1f), battleInfoTextureSize.Y / (3*1f));

            Vector2 levelRoundButtonPosition = position + levelRoundButtonPositionAdjust;

            float roundButtonLayerDepth = LayerDepth - HpBarLayerDepthAlteration;

            //HP BAR
            Texture2D hpBarTexture = game.Textures["BattleInfoHpBarTexture"];
            float hpBarScale = 1*scale;

            float hpBarLayerDepth = LayerDepth + HpBarLayerDepthAlteration;

            Vector2 hpBarTextureSize = new Vector2(hpBarTexture.Width, hpBarTexture.Height)*hpBarScale;
            // The HP bar is offset right by the scaled panel width divided by 1.7 and up by a
            // quarter of its own scaled height. Example: a 300-wide panel and a 20-high bar give
            // about (176.5, -5).
            Vector2 positionWithBattleInfoSize = new Vector2(battleInfoTextureSize.X / 1.7f, -(hpBarTextureSize.Y / 4));

            Vector2 positionAdjustedHpBar = position + positionWithBattleInfoSize;

            //IF USER CREATURE
            if (mode == Modes.UserCreature)
            {
                // The user side subtracts only the X offsets, so the bar and button sit left of
                // position while the Y offsets stay the same.
                positionAdjustedHpBar = new Vector2(position.X - positionWithBattleInfoSize.X, position.Y + positionWithBattleInfoSize.Y);
                levelRoundButtonPosition = new Vector2(position.X - levelRoundButtonPositionAdjust.X, position.Y + levelRoundButtonPositionAdjust.Y);
            }

            var statBarHpBattleInfo = new StatBarHpBattleInfo(game, positionAdjustedHpBar, creature, changeEffect, animateHpBar);
                statBarHpBattleInfo.LayerDepth = hpBarLayerDepth;

            game.GameObjects.Add(statBarHpBattleInfo);

            statBarHpBattleInfo.SetScale(hpBarScale);

            var levelRoundButton = new ButtonObject(game, levelRoundButtonPosition, roundButtonTexture);
                levelRoundButton.LayerDepth = roundButtonLayerDepth;

            levelRoundButton.SetText(creature.Level.ToString(CultureInfo.InvariantCulture), GameHost.GameFont);
            levelRoundButton.TextScale = new Vector2(1);
            levelRoundButton.TextPosition = new Vector2(0, 2);
            levelRoundButton.SetScale(levelRoundButtonScale);
            levelRoundButton.DisablePermanently = true;

            //ANIMATE
            if (animateHpBar) levelRoundButton.ExplodeObject();

            game.GameObjects.Add(levelRoundButton);

            if (changeEffect)
            {
                EffectForSprite = SpriteEffects.FlipHorizontally;
                levelRoundButton.EffectForSprite = SpriteEffects.FlipHorizontally;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            PulseObject(gameTime);
        }

        Texture2D CreatureIcon
        {
            get
            {
                return _creatureIcon;
            }
            set
            {
                // Rectangle and origin are computed once on assignment, so Draw reuses them every
                // frame.
                _creatureIconRectangle = TextureCalculator.TextureRectangle(value);
                _creatureIconOrigin = TextureCalculator.GetOrigin(value, TextureCalculator.Origin.Centre);

                _creatureIcon = value;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (CreatureIcon != null)
            {
                // The icon is drawn at 61% of the panel scale, centred on Position, with the
                // panel's flip effect and a depth value 0.001 above the panel's.
                const float changeMultiplier = 0.61f;
                spriteBatch.Draw(CreatureIcon,
                    Position,
                    _creatureIconRectangle,
                    Color.White,
                    0,
                    _creatureIconOrigin,
                    Scale * changeMultiplier,
                    EffectForSprite,
                    LayerDepth + 0.001f);
            }

            base.Draw(gameTime, spriteBatch);
        }
    }
}
