/*
 * Draws a progress bar for one of five tracked values: HP, XP, adventure timer, crafting or battle
 * timer. The bar is a grey background sprite under a coloured strip, and the strip's source
 * rectangle width is the filled part. Each Update, unless the bar is collapsing or exploding, it
 * reads a fraction for its type, moves the strip width toward that fraction of the top texture
 * width, and recolours the strip and icon from the drawn fill. Most types move 2 px per frame and
 * set StatBarAnimationComplete on arrival, while the battle timer jumps straight to its width and
 * adds a pulsing background when full. GenerateStatIndicator adds a round icon with a text label
 * or decorator, and FlipTexture mirrors the bar.
 */
using System;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.StatBars
{
    public class StatBar : SpriteObject
    {        
        public enum BarType
        {
            Hp,
            Xp,
            AdventureTimer,
            Crafting,
            BattleTimer
        }

        /// <summary>
        /// Texture key the four-argument constructor uses for both layers.
        /// </summary>
        public const string TextureName = "BarTop";
        /// <summary>
        /// Used as the opacity of the grey background and the coloured strip, and also as the
        /// icon's scale factor in GenerateStatIndicator.
        /// </summary>
        public const float ColourOpacity = 0.6f;
        /// <summary>
        /// True once an animated bar has reached its target width. It is reset to false while the
        /// strip moves or an XP bar wraps.
        /// </summary>
        public bool StatBarAnimationComplete;
        protected Vector2 IconPositionAlteration;
        protected readonly CreatureObject Creature;
        protected int TargetedStatValue;
        protected bool FlippedTexture;
        protected Texture2D TopBarTexture;
        protected Vector2 TopBarTextureOriginAlteration;
        /// <summary>
        /// Source rectangle of the strip; its Width is the drawn fill, and width calculations
        /// compare it against TopBarTexture.Width.
        /// </summary>
        protected Rectangle TopBarRect;
        protected Color BottomBarColour;
        protected SpriteEffects BottomBarSpriteEffect;
        private readonly TelleraMainGame _telleraGame;
        private const float BottomBarLayerDepthConst = 0.001f;
        private const float IconLayerDepthConst = 0.002f;
        private readonly BarType _currentBarType;
        private string _statBarIconText;
        private bool _popAnimation;
        private SpriteObject _backgroundPulse;

        /// <summary>
        /// The strip, icon and icon label are drawn 0.001, 0.002 and 0.003 below the bar's own
        /// depth.
        /// </summary>
        private float BottomBarLayerDepth => LayerDepth - BottomBarLayerDepthConst;
        private float IconLayerDepth => LayerDepth - IconLayerDepthConst;

        private Vector2 StatBarIconScale => Scale * _statBarIconScaleAlteration;
        private Vector2 StatBarIconTextScale => Scale * _statBarIconTextScaleAlteration;
        private Vector2 _statBarIconTextPositionAlteration = Vector2.Zero;
        private float _statBarIconTextScaleAlteration = 1;        

        /// <summary>
        /// The icon offset is multiplied by Scale, so the icon keeps its place on the bar when the
        /// bar is resized.
        /// </summary>
        public Vector2 StatBarIconPosition => Position + IconPositionAlteration * Scale;
        private Vector2 StatBarIconTextPosition => StatBarIconPosition + _statBarIconTextPositionAlteration;
        private float StatBarIconTextLayerDepth => IconLayerDepth - BottomBarLayerDepthConst;        

        protected Texture2D StatBarIconTexture;
        protected Color StatBarIconColour = Color.White;
        protected Rectangle StatBarIconTextureRect;
        protected Vector2 StatBarIconOrigin;
        private float _statBarIconScaleAlteration = 1;
        private Texture2D _statBarIconDecorator;
        private Rectangle _statBarIconDecoratorRect = Rectangle.Empty;
        private Vector2 _statBarIconDecoratorOrigin = Vector2.One;

        public Texture2D StatBarIcon
        {
            // Also centres the icon's origin, uses the whole texture as its source, and nudges it
            // 2 px right, or 2 px left if FlipTexture was already called. GenerateStatIndicator
            // overwrites this offset afterwards.
            set
            {
                StatBarIconTexture = value;
                StatBarIconOrigin = TextureCalculator.GetOrigin(value, TextureCalculator.Origin.Centre);
                StatBarIconTextureRect = new Rectangle(0, 0, value.Width, value.Height);
                var pixelOffset = 2;
                if (FlippedTexture) { pixelOffset *= -1; }
                IconPositionAlteration = new Vector2(pixelOffset, 0);
            }
        }

        private Texture2D StatBarIconDecorator
        {
            // The decorator is centred on its own texture and drawn over the icon at the icon's
            // position and scale.
            set
            {
                _statBarIconDecorator = value;
                _statBarIconDecoratorOrigin = TextureCalculator.GetOrigin(value, TextureCalculator.Origin.Centre);
                _statBarIconDecoratorRect = TextureCalculator.TextureRectangle(value);
            }            
        }

        public StatBar(TelleraMainGame game, Vector2 position, Texture2D topTexture, Texture2D bottomTexture, CreatureObject creature, BarType barType) :
            base(game, position, bottomTexture)
        {
            _telleraGame = game;
            SetColour(Color.Gray * ColourOpacity);
            LayerDepth = .5f;            
            Creature = creature;
            _currentBarType = barType;
            TopBarTexture = topTexture;
            TopBarTextureOriginAlteration = Vector2.Zero;
            BottomBarColour = Color.White;
            BottomBarSpriteEffect = SpriteEffects.None;
            // The strip rectangle takes the bottom texture's size, while later updates compare it
            // against the top texture's width.
            TopBarRect = new Rectangle(0, 0, bottomTexture.Width, bottomTexture.Height);            
        }

        public StatBar(TelleraMainGame game, Vector2 position, CreatureObject creature, BarType barType) : this(game, position, game.Textures[TextureName], game.Textures[TextureName], creature, barType)
        {
            // Unlike the six-argument constructor, this one also builds the icon and starts the
            // strip at the current value.
            SetupInitialBar(game, creature, barType);
        }

        private void SetupInitialBar(TelleraMainGame game, CreatureObject creature, BarType barType)
        {
            var percentage = GetPercentage(creature, barType);
            GenerateStatIndicator(game, barType);
            // Scales the full width set by the constructor; for example, 200 px at 0.45 gives 90,
            // so the bar starts at the current value without animating.
            TopBarRect.Width = InitialBarSize(percentage);
            SetBarColour(barType);
        }

        private void UpdateStatStatus(TelleraMainGame game, CreatureObject creature, BarType barType)
        {
            var percentage = GetPercentage(creature, barType);

            // A full XP strip is reset to empty before UpdateWidth runs, so the bar wraps to zero
            // and then grows toward the new fraction.
            if (barType == BarType.Xp)
            {
                if (TopBarRect.Width == TopBarTexture.Width)
                {
                    TopBarRect.Width = 0;
                    StatBarAnimationComplete = false;
                }
            }

            else
            {
                if (barType == BarType.BattleTimer)
                {
                    // At zero or below, the timer strip empties and any pulse fades out. At 1 or
                    // above, a single pulse is created, and _popAnimation stops it being recreated
                    // every frame.
                    if (percentage <= 0.0)
                    {
                        TopBarRect.Width = 0;
                        StatBarAnimationComplete = false;

                        if (_popAnimation)
                        {
                            _backgroundPulse?.FadeOutAndDestroyObject();
                            _popAnimation = false;
                        }
                    }

                    if (percentage >= 1.0)
                    {
                        if (!_popAnimation)
                        {
                            // The pulse is 5% wider and 30% taller than the bar, drawn 0.001 above
                            // its depth, in half-transparent light blue, pulsing every 1000 ticks.
                            var pulseScaleAlteration = new Vector2(Scale.X * 1.05f, Scale.Y * 1.3f);
                            _backgroundPulse = new SpriteObject(game, Position, SpriteTexture) { Pulse = true, LayerDepth = LayerDepth + BottomBarLayerDepthConst, PulseTick = 1000 };                            
                            _backgroundPulse.SetScale(pulseScaleAlteration);
                            _backgroundPulse.SetColour(GameColours.LightBlue * .5f);
                            _backgroundPulse.FadeInObject();
                            game.GameObjects.Add(_backgroundPulse);
                            _popAnimation = true;
                        }
                    }
                }
            }

            UpdateWidth(percentage);
            SetBarColour(barType);

            // When flipped, the strip's origin moves by the empty part. For example, a 200 px
            // texture with 150 px filled gives −50, keeping the fill against the flipped side.
            if (FlippedTexture)
            {
                TopBarTextureOriginAlteration.X = TopBarRect.Width - TopBarTexture.Width;
            }
        }

        
        /// <summary>
        /// The result is treated as a fraction where 1 is full. The crafting value is converted to
        /// float, and any other type returns 0.
        /// </summary>
        private static float GetPercentage(CreatureObject creature, BarType barType)
        {
            switch (barType)
            {
                case BarType.AdventureTimer:
                    return TimerManager.PercentageOfTimeUntilAdventureGift();
                case BarType.BattleTimer:
                    return BattleManager.GetTurnBarPercentage(creature);
                case BarType.Hp:
                    return creature.Hp.GetPercentage();
                case BarType.Xp:
                    return StatManager.GetXpPercentage(creature);
                case BarType.Crafting:
                    return Convert.ToSingle(CraftingManager.GetCraftingCompletionPercentage());
                default:
                    return 0.0f;
            }
        }

        private void SetBarColour(BarType barType)
        {
            // Colour follows the drawn width, not the target, so an animating HP bar changes
            // colour as the strip crosses each threshold.
            var percentage = (float)TopBarRect.Width / TopBarTexture.Width;
            Color colour;

            switch (barType)
            {
                case BarType.AdventureTimer:
                    colour = GameColours.Blue;
                    break;
                case BarType.BattleTimer:
                    colour = GetBattleTimerColour(percentage);
                    break;
                case BarType.Crafting:
                    colour = GameColours.CraftingColour;
                    break;
                case BarType.Hp:
                    colour = GetHpColour(percentage);
                    break;
                case BarType.Xp:
                    colour = GameColours.XpColour;
                    break;
                default:
                    colour = GameColours.Yellow;
                    break;
            }
            // The icon gets the full colour and the strip gets it at 60% opacity.
            StatBarIconColour = colour;
            BottomBarColour = colour * ColourOpacity;
        }

        private static Color GetBattleTimerColour(float percentage)
        {
            // Light blue until the strip is full, then blue.
            if (percentage < 1)
            {
                return GameColours.LightBlue;
            }                                

            return GameColours.Blue;            
        }

        private static Color GetHpColour(float percentage)
        {
            Color colour;            
            
            // Below 0.3 is red, from 0.3 to under 0.6 is yellow, and anything else is green; for
            // example, 0.45 is yellow.
            if (percentage < 0.3)
            {
                colour = GameColours.BattleRed;
            }
            else if (percentage < 0.6)
            {
                colour = GameColours.BattleYellow;
            }
            else
            {
                colour = GameColours.BattleGreen;
            }
            return colour;
        }

        protected virtual void UpdateWidth(float percentage)
        {
            // Target width in pixels, rounded to the nearest integer; for example, a 200 px
            // texture at 0.333 gives 67.
            var newBarWidth = Convert.ToInt32(TopBarTexture.Width*percentage);

            switch (_currentBarType)
            {
                case BarType.Xp:
                    // XP always calls IncreaseWidth. A target below the current width is still
                    // reached in one step, because IncreaseWidth clamps down to newWidth.
                    if (newBarWidth != TopBarRect.Width)
                    {
                        IncreaseWidth(barRate: 2, newWidth: newBarWidth);
                        StatBarAnimationComplete = false;
                    }
                    else
                    {
                        StatBarAnimationComplete = true;
                    }

                    // A strip wider than the sprite's source rectangle wraps to zero.
                    if (TopBarRect.Width > SourceRect.Width)
                    {
                        TopBarRect.Width = 0;
                    }
                    break;
                case BarType.BattleTimer:
                    // The battle timer has no animation, and this branch leaves
                    // StatBarAnimationComplete unchanged.
                    TopBarRect.Width = newBarWidth;
                    break;
                default:
                    // Other types move 2 px per Update toward the target in either direction and
                    // report completion only when exactly on it.
                    if (newBarWidth < TopBarRect.Width)
                    {
                        DecreaseWidth(barRate: 2, newWidth: newBarWidth);
                        StatBarAnimationComplete = false;
                    }
                    else if (newBarWidth > TopBarRect.Width)
                    {
                        IncreaseWidth(barRate: 2, newWidth: newBarWidth);
                        StatBarAnimationComplete = false;
                    }
                    else
                    {
                        StatBarAnimationComplete = true;
                    }                    
                    break;
            }
        }

        private void DecreaseWidth(byte barRate, int newWidth)
        {
            // Steps down by barRate but never below newWidth; for example, 50 toward 49 gives 49.
            TopBarRect.Width -= barRate;
            if (newWidth > TopBarRect.Width)
            {
                TopBarRect.Width = newWidth;
            }
        }

        private void IncreaseWidth(byte barRate, int newWidth)
        {
            // Steps up by barRate but never past newWidth; for example, 48 toward 49 gives 49.
            TopBarRect.Width += barRate;
            if (newWidth < TopBarRect.Width)
            {
                TopBarRect.Width = newWidth;
            }
        }

        private int InitialBarSize(float percentage)
        {
            // Truncates toward zero.
            return (int)(TopBarRect.Width * percentage);
        }

        public void FlipTexture()
        {
            // Setting this before StatBarIcon is assigned makes the icon's 2 px nudge point left.
            FlippedTexture = true;
            // The strip and icon flip through BottomBarSpriteEffect, and the background sprite
            // flips through EffectForSprite.
            BottomBarSpriteEffect = EffectForSprite = SpriteEffects.FlipHorizontally;
        }

        public void GenerateStatIndicator(TelleraMainGame game, BarType barType)
        {
            // Battle timers get no icon, label or position shift.
            if (barType == BarType.BattleTimer)
            {
                return;
            }

            var healthCircle = game.Textures["ButtonRoundWhite"];
            StatBarIcon = healthCircle;
            // The icon is drawn at 60% of the bar's scale and its label at half.
            _statBarIconScaleAlteration = ColourOpacity;
            _statBarIconTextScaleAlteration = 0.5f;

            switch (barType)
            {
                case BarType.AdventureTimer:
                    // The adventure timer shows a decorator over the icon, the other three types
                    // show a text label, and crafting's label is moved 5 px down.
                    StatBarIconDecorator = game.Textures["IconTimer"];
                    break;
                case BarType.Hp:
                    _statBarIconText = "Hp";                    
                    break;
                case BarType.Xp:
                    _statBarIconText = "Xp";
                    break;
                case BarType.Crafting:
                    _statBarIconText = "%";
                    _statBarIconTextPositionAlteration = new Vector2(0, 5);
                    break;
                default:
                    break;
            }

            // The icon is placed half the bar texture's width left of Position, scaled with the
            // bar.
            var iconPositionAlteration = new Vector2(SpriteTexture.Width, 0) / 2f;
            IconPositionAlteration = iconPositionAlteration * -1;
            var healthCircleSizeMultiplier = new Vector2(healthCircle.Width, healthCircle.Height) * ColourOpacity;
            // The bar itself moves right by a quarter of 60% of the circle's width; for example, a
            // 64 px circle moves it 9.6 px.
            var iconCentreTextureAlteration = new Vector2(healthCircleSizeMultiplier.X / 4, 0);

            var iconCentrePosition = Position + iconCentreTextureAlteration;
            SetPosition(iconCentrePosition);
        }

        public override void Update(GameTime gameTime)
        {
            // Skipped while collapsing or exploding, so the strip's width and colour stay frozen
            // during those animations.
            if (!IsCollapsingOrExploding)
            {
                UpdateStatStatus(_telleraGame, Creature, _currentBarType);
            }
            
            base.Update(gameTime);
        }

        private void DrawStatBarIconTexture(SpriteBatch spriteBatch)
        {
            if (StatBarIconTexture != null)
            {
                spriteBatch.Draw(StatBarIconTexture, StatBarIconPosition, StatBarIconTextureRect, StatBarIconColour, 0f, StatBarIconOrigin, StatBarIconScale, BottomBarSpriteEffect, IconLayerDepth);
            }                       
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The strip uses its own colour and flip effect at BottomBarLayerDepth; base.Draw
            // afterwards draws the grey background sprite.
            spriteBatch.Draw(TopBarTexture, Position, TopBarRect, BottomBarColour, 0f, Origin + TopBarTextureOriginAlteration, Scale, BottomBarSpriteEffect, BottomBarLayerDepth);
            DrawStatBarIconTexture(spriteBatch);
            DrawStatBarIconTexture(spriteBatch);
            DrawStatBarIconTexture(spriteBatch);

            if (_statBarIconDecorator != null)
            {
                // The decorator and the label share the label depth, one step below the icon.
                spriteBatch.Draw(_statBarIconDecorator, StatBarIconPosition, _statBarIconDecoratorRect, Color.White, 0f, _statBarIconDecoratorOrigin, StatBarIconScale, BottomBarSpriteEffect, StatBarIconTextLayerDepth);
            }

            if (_statBarIconText != null)
            {
                // Using half the measured string size as the origin centres the label on the icon
                // position.
                spriteBatch.DrawString(GameHost.GameFont, _statBarIconText, StatBarIconTextPosition, Color.White, 0f, GameHost.GameFont.MeasureString(_statBarIconText)/2f, StatBarIconTextScale, SpriteEffects.None, StatBarIconTextLayerDepth);
            }
            
            base.Draw(gameTime, spriteBatch);
        }
    }
}
