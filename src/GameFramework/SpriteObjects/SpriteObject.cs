/*
 * Animated game sprite whose public methods mostly set targets or flags that Update then moves
 * values toward a little each frame. MoveObject and the Slide methods set PositionTarget, and
 * CheckForSpriteMovement eases Position toward it. Fade methods set TargetOpacity, and
 * CheckForOpacityChange eases SpriteOpacity toward it. Explode, collapse, pulse, bounce and float
 * change Scale, Position and opacity through shared timers. A set _destroy flag removes the object
 * from CurrentGame once a collapse reaches zero scale, a fade drops to 0.1 or a bounce/float
 * fade-out ends. Draw applies SpriteOpacity, and hit tests are built on BoundingBox.
 */
using System;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tellera.GameFramework.SpriteObjects
{
    public class SpriteObject : GameObjectBase
    {
        public enum AutoHitTestModes
        {
            Rectangle, Ellipse
        }

        /// <summary>
        /// Reset is not called here, so ScaleX and ScaleY stay 0 and SpriteColour keeps the default
        /// Color until they are set.
        /// </summary>
        public SpriteObject()
        {
        }

        public SpriteObject(GameHost game)
            : base(game)
        {
            Reset();
            // Gives each sprite its own vertical bounce strength: 7 plus RandomNext(0, 4).
            // AnimateSpriteBounce uses it as the Y force.
            _yForce = 7F + RandomNumberCalculator.RandomNext(0F, 4F);
        }

        public SpriteObject(GameHost game, Vector2 position)
            : this(game)
        {
            SetPosition(position);
        }

        public SpriteObject(GameHost game, Vector2 position, Texture2D texture)
            : this(game, position)
        {
            SetSpriteTexture(texture);
        }

        public SpriteObject(GameHost game, Vector2 position, Texture2D texture, Color color)
            : this(game, position, texture)
        {
            // ColourTarget is the tint that bounce/float fade-in recomputes SpriteColour from.
            ColourTarget = color;
            SpriteColour = color;
        }

        public virtual bool Selected { get; set; }

        /// <summary>
        /// PulseObject does nothing while this is true, so pulsing never fights the scale
        /// animation.
        /// </summary>
        public bool IsCollapsingOrExploding
        {
            get { return _explode || _collapse; }
        }

        public Vector2 InitialScale { get; set; } = Vector2.One;
        /// <summary>
        /// Explode ends at TargetScale and collapse starts from it. SetScale and PulseObject
        /// overwrite it together with Scale.
        /// </summary>
        public Vector2 TargetScale { get; set; } = Vector2.One;

        public float LayerDepth { get; set; }

        public virtual float OriginX { get; set; }

        public virtual float OriginY { get; set; }

        public Vector2 Origin
        {
            get { return new Vector2(OriginX, OriginY); }
            set
            {
                OriginX = value.X;
                OriginY = value.Y;
            }
        }

        /// <summary>
        /// The setter is private, so outside code moves the sprite through Position, SetPosition or
        /// MoveObject.
        /// </summary>
        public virtual float PositionX { get; private set; }

        public virtual float PositionY { get; private set; }

        public Vector2 Position
        {
            get { return new Vector2(PositionX, PositionY); }
            set
            {
                PositionX = value.X;
                PositionY = value.Y;
            }
        }

        public Color SpriteColour { get; set; }

        public float ScaleX { get; set; }

        public float ScaleY { get; set; }

        public Vector2 Scale
        {
            get { return new Vector2(ScaleX, ScaleY); }
            // Negative components are clamped to 0, so a collapse step that computes -0.02 stores
            // 0. Writing ScaleX or ScaleY directly skips this clamp.
            set
            {
                if (value.X < 0) value.X = 0;
                if (value.Y < 0) value.Y = 0;
                ScaleX = value.X;
                ScaleY = value.Y;
            }
        }

        /// <summary>
        /// Axis-aligned box that ignores Angle. Example: a 100x50 source, Scale 2, BoundingBoxScale
        /// 1, centre origin (50,25) and position (300,200) give size 200x100 offset by (-100,-50),
        /// so the box is (200,150,200,100), centred on Position.
        /// </summary>
        public virtual Rectangle BoundingBox
        {
            get
            {
                // Without a texture this is an empty rectangle, so the rectangle hit test cannot
                // succeed.
                if (SpriteTexture == null) return default(Rectangle);

                Rectangle boundingBox;
                Vector2 unscaledSize;
                if (SourceRect.IsEmpty) unscaledSize = new Vector2(SpriteTexture.Width, SpriteTexture.Height);
                else unscaledSize = new Vector2(SourceRect.Width, SourceRect.Height);

                boundingBox = new Rectangle((int) PositionX, (int) PositionY, (int) (unscaledSize.X * ScaleX * BoundingBoxScale), (int) (unscaledSize.Y * ScaleY * BoundingBoxScale));
                boundingBox.Offset((int) (-OriginX * ScaleX * BoundingBoxScale), (int) (-OriginY * ScaleY * BoundingBoxScale));

                return boundingBox;
            }
        }

        public bool MoveAnimationOccurring
        {
            // Stays true until CheckForSpriteMovement snaps Position onto PositionTarget.
            get { return Position != PositionTarget; }
        }

        public Vector2 SizeWithScale
        {
            // Uses the whole texture and ignores SourceRect. Requires SpriteTexture to be set.
            get { return new Vector2(SpriteTexture.Width*Scale.X, SpriteTexture.Height*Scale.Y); }
        }

        public bool FadeOutComplete
        {
            get { return TargetOpacity <= 0 && SpriteOpacity <= 0; }
        }

        public virtual bool FadeComplete
        {
            // FadeOutComplete needs both values at or below 0, whereas this only needs them within
            // 0.01 of each other.
            get { return Math.Abs(SpriteOpacity - TargetOpacity) < 0.01f; }
        }

        private void Reset()
        {
            ScaleX          = 1F;
            ScaleY          = 1F;
            SpriteColour    = Color.White;
        }

        /// <summary>
        /// _timer rises by 1 per call, and both the step and the cap are proportional to
        /// TargetScale.X, so larger targets animate at the same relative rate.
        /// </summary>
        private void ScaleAnimation()
        {
            _timer++;

            var increment = 0.002f*TargetScale.X;
            var maxValue = 0.1f*TargetScale.X;
            // Read before Scale changes. Explode therefore ends only on the frame the scale drops
            // from above the target to at or below it, and then snaps to TargetScale exactly.
            var isScaleGreaterThanTarget = ScaleX > TargetScale.X;

            if (_explode)
            {
                Scale = new Vector2(TextureCalculator.CalcRateOfChange(_timer, increment, maxValue));

                if (isScaleGreaterThanTarget && Scale.X <= TargetScale.X)
                {
                    Scale      = TargetScale;
                    _explode   = false;
                }

            }

            if (_collapse && !CollapseAnimationCompleted)
            {
                var scaleFactor  = TargetScale.X;
                var collapseSpeed = increment*3f;
                // The quick form subtracts the rate value from the target scale. The normal form
                // adds a value computed with three times the step.
                if (_quicklyCollapse)
                {
                    Scale = new Vector2(TextureCalculator.CalcRateOfChange(_timer, increment, maxValue)*-1 + scaleFactor);
                }
                else
                {
                    Scale = new Vector2(TextureCalculator.CalcRateOfChange(_timer, collapseSpeed, maxValue) + scaleFactor);
                }

                // Ends the collapse on the first frame either axis reaches 0. Removal happens here
                // only when a destroy method started the collapse.
                if (Scale.X <= 0f || Scale.Y <= 0)
                {
                    Scale                = new Vector2(0);
                    _collapse            = false;
                    CollapseAnimationCompleted = true;

                    if(_destroy) CurrentGame.RemoveObject(this);
                }
            }
        }

        private static Color CalculateSpriteColour(Color colour, float statTextOpacity)
        {
            // Color multiplied by a float scales all four channels, alpha included. Opacity 0.5 on
            // white gives (127,127,127,127).
            return colour*statTextOpacity;
        }

        private static Vector2 CalculateSpriteScale(float i)
        {
            // In the fade-in phase, scale equals opacity, so the sprite grows from small to full
            // size as it appears and overrides any earlier SetScale.
            return new Vector2(i*1F);
        }

        private void AnimateSpriteBounce(bool textAnimationLeft)
        {
            // Advances 0.85 per frame and shares _timer with float and scale animations, so
            // running them together speeds each one up.
            _timer += TimerAddition;

            Vector2 movementScale = default(Vector2);
            // The rate value is subtracted from InitialPosition.Y, so a positive value lifts the
            // sprite up the screen. BounceLeft flips only the X direction.
            movementScale.Y = -TextureCalculator.CalcRateOfChange(_timer, YGravity, _yForce) + InitialPosition.Y;
            if (textAnimationLeft)
            {
                movementScale.X = -TextureCalculator.CalcRateOfChange(_timer, XGravity, XForce) + InitialPosition.X;
            }
            else
            {
                movementScale.X = TextureCalculator.CalcRateOfChange(_timer, XGravity, XForce) + InitialPosition.X;
            }

            // Setting both values stops CheckForSpriteMovement from easing the bounce path.
            PositionTarget  = Position = movementScale;
            UpdateOpacity(_timer);
        }

        private void AnimateSpriteFloat()
        {
            _timer += TimerAddition;

            // Only the target moves, so the visible rise is eased by CheckForSpriteMovement, and X
            // stays where it is.
            float newValue  = -TextureCalculator.CalcRateOfChange(_timer, 0.01F, 3F) + InitialPosition.Y;
            var position    = new Vector2(PositionX, newValue);

            PositionTarget = position;

            UpdateOpacity(_timer);
        }

        /// <summary>
        /// At 0.85 per frame the timer passes 50 on the 59th call. Before that, opacity rises 0.05
        /// per frame and reaches 1 after about 20 frames. After that, it falls 0.08 per frame and
        /// reaches 0 in about 13 frames.
        /// </summary>
        private void UpdateOpacity(float timer)
        {
            if (timer < 50F)
            {
                if (_spriteOpacity < 1F)
                {
                    _spriteOpacity += 0.05f;
                    // SetOpacity also sets TargetOpacity, so CheckForOpacityChange does not pull
                    // the value back.
                    SetOpacity(_spriteOpacity);
                }
                Scale = CalculateSpriteScale(_spriteOpacity);
                SpriteColour = CalculateSpriteColour(ColourTarget, _spriteOpacity);
            }
            else
            {
                _spriteOpacity -= 0.08f;
                SetOpacity(_spriteOpacity);
                // Multiplies the already faded SpriteColour again, so the tint fades faster than
                // _spriteOpacity itself. Draw then multiplies by SpriteOpacity as well.
                SpriteColour = CalculateSpriteColour(SpriteColour, _spriteOpacity);

                if (_spriteOpacity <= 0F)
                {
                    // Stops further bounce/float calls from CheckForSpriteAnimation.
                    SpriteAnimationComplete = true;
                    if (_destroy) CurrentGame.RemoveObject(this);
                }
            }
        }

        private void CheckForSpriteMovement()
        {
           // Snapping inside 0.05 ends the endless shrinking steps that Lerp alone would produce.
           if (Vector2.Distance(Position, PositionTarget) < 0.05)
            {
                Position = PositionTarget;
            }
            else 
            {
                if (Position != PositionTarget)
                {
                    // Covers ObjectWeight of the remaining gap each frame. With 0.2, a 100-pixel
                    // gap becomes 80, then 64, then 51.2.
                    Position = Vector2.Lerp(Position, PositionTarget, ObjectWeight);
                }
            }

        }

        private void CheckPulse(GameTime gameTime)
        {
            if(Pulse) PulseObject(gameTime);
        }

        private void CheckForSpriteAnimation()
        {
            // Scale animation runs even after SpriteAnimationComplete is set. Bounce and float may
            // both run in one frame.
            if(_collapse || _explode) ScaleAnimation();

            if (!SpriteAnimationComplete)
            {
                if(_bounce) AnimateSpriteBounce(BounceLeft);
                if(_float) AnimateSpriteFloat();
            }
        }

        /// <summary>
        /// Hook for subclasses, called once at the start of the first Update, before any per-frame
        /// check.
        /// </summary>
        internal virtual void FirstUpdate() { }

        internal void CheckForOpacityChange()
        {
            // The 0.001 snap makes the fade end exactly on TargetOpacity instead of approaching it
            // forever.
            if (Math.Abs(SpriteOpacity - TargetOpacity) < 0.001)
            {
                SpriteOpacity = TargetOpacity;
                return;
            }

            if (SpriteOpacity < TargetOpacity)
            {
                // Rising is eased, covering OpacityWeight of the gap each frame: 0 toward 1 gives
                // 0.05, then 0.0975. Falling is linear: 0.05 per frame takes 1 to 0 in 20 frames.
                SpriteOpacity = MathHelper.Lerp(SpriteOpacity, TargetOpacity, OpacityWeight);
            }
            else
            {
                SpriteOpacity -= OpacityWeight;
            }

            // A destroying fade is cut short at 0.1 and the object is removed straight away.
            if (_destroy && SpriteOpacity <= 0.1)
            {
                TargetOpacity = SpriteOpacity = 0f;
                CurrentGame.RemoveObject(this);
            }
        }

        /// <summary>
        /// Skipped while exploding or collapsing, at zero scale or while selected. Every PulseTick
        /// milliseconds (2000 by default) the direction flips. With 16 ms frames that is 125 frames
        /// per phase, or about 0.0625 of scale change at PulseRate 0.0005.
        /// </summary>
        internal void PulseObject(GameTime gameTime)
        {
            if (IsCollapsingOrExploding) return;
            if (Scale.X <= 0 || Scale.Y <= 0) return;
            if (Selected) return;
            _pulseTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (_pulseTimer >= PulseTick)
            {
                _pulseTimer = 0;
                _pulseContracting = !_pulseContracting;
            }
            if (_pulseContracting) 
            {
                // SetScale also writes TargetScale, so a later collapse or explode uses the pulsed
                // size.
                SetScale(Scale -= new Vector2(PulseRate));
            }
            else
            {
                SetScale(Scale += new Vector2(PulseRate));
            }

           
        }

        public void ResetPosition(Vector2 ammount)
        {
            // Moves only Position, so unless PositionTarget also changes, CheckForSpriteMovement
            // eases the sprite back.
            Position -= ammount;
        }

        public void MoveObject(Vector2 position)
        {
            // Relative to the current Position, not the current target. Two calls of +10 made
            // before arriving therefore land short of +20.
            PositionTarget = Position + position;
        }

        public void SlideUpObject(int ammount)
        {
            // Negative Y moves up in screen coordinates.
            MoveObject(new Vector2(0, -ammount));
        }

        public void SlideDownObject(int ammount)
        {
            MoveObject(new Vector2(0, ammount));
        }

        public void SlideRightObject(int ammount)
        {
            MoveObject(new Vector2(ammount, 0));
        }

        public void SlideLeftObject(int ammount)
        {
            MoveObject(new Vector2(-ammount, 0));
        }

        public virtual void RecreateObject()
        {
            // Re-adds the object to GameObjects and replays the explode from zero scale.
            CurrentGame.GameObjects.Add(this);
            ExplodeObject();
        }

        public void BounceSpriteObject()
        {
            _bounce = true;
        }

        public void FloatSpriteObject()
        {
            _float = true;
        }

        public void SetPosition(Vector2 position)
        {
            // Setting all three places the sprite with no easing. Bounce and float then measure
            // their offsets from this point.
            InitialPosition = PositionTarget = Position = position;
        }

        public void SetScale(float scale)
        {
            SetScale(new Vector2(scale));
        }

        public void SetScale(Vector2 scale)
        {
            // TargetScale receives the argument as given, and only Scale clamps negatives.
            TargetScale = Scale = scale;
        }

        public void SetColour(Color colour)
        {
            SpriteColour = ColourTarget = colour;
        }

        /// <summary>
        /// Requires a non-null texture. The origin is the texture centre, and SourceRect covers the
        /// full texture, so Draw takes the SourceRect path.
        /// </summary>
        public void SetSpriteTexture(Texture2D texture)
        {
            SpriteTexture = texture;
            Origin        = TextureCalculator.GetOrigin(texture, TextureCalculator.Origin.Centre);
            SourceRect    = new Rectangle(0,0,texture.Width, texture.Height);
        }

        public void SetOpacity(float i)
        {
            // Setting both values applies the opacity at once with no fade.
            SpriteOpacity = TargetOpacity = i;
        }

        public virtual void ExplodeObject()
        {
            _timer      = 0;
            Scale       = Vector2.Zero;
            _explode    = true;
            // Also clears _destroy, so exploding cancels a pending destroy-on-collapse.
            _collapse   = _destroy = false;
        }

        public void CancelExplode()
        {
            Scale = TargetScale;
            _explode = false;
        }

        public void CollapseObject()
        {
            _timer                      = 0;
            // Leaves _destroy as it is. DestroyObject and QuicklyDestroyObject set it before
            // calling this.
            CollapseAnimationCompleted  = false;
            _explode                    = false;
            _collapse                   = true;
        }

        public virtual void DestroyObject()
        {
            _destroy = true;
            _quicklyCollapse = false;
            CollapseObject();
        }

        public void QuicklyDestroyObject()
        {
            _destroy = true;
            _quicklyCollapse = true;
            CollapseObject();
        }

        public void FadeOutObject()
        {
            TargetOpacity = 0f;
        }

        public void FadeOutAndDestroyObject()
        {
            FadeOutObject();
            // Removal happens in CheckForOpacityChange once opacity reaches 0.1.
            _destroy = true;
        }

        public void RandomizePulseTick()
        {
            var random = RandomNumberCalculator.RandomNext(-1000, 1000);
            // Adds to the current value, so repeated calls drift further. A result at or below 0
            // would flip the pulse direction every frame.
            PulseTick += random;
        }

        public virtual void FadeInObject()
        {
            FadeInObject(0F, 1F);
        }

        public void FadeInObject(float current, float target)
        {
            // Starts at current and lets CheckForOpacityChange ease toward target.
            SpriteOpacity   = current;
            TargetOpacity   = target;
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if(SpriteTexture == null) return;

            if (SourceRect.IsEmpty)
            {
                // Angle rotates around Origin, and colour is faded by SpriteOpacity. An empty
                // SourceRect draws the whole texture.
                spriteBatch.Draw(SpriteTexture, Position, null, SpriteColour*SpriteOpacity, Angle, Origin, Scale, EffectForSprite, LayerDepth);
            }
            else
            {
                spriteBatch.Draw(SpriteTexture, Position, SourceRect, SpriteColour*SpriteOpacity, Angle, Origin, Scale, EffectForSprite, LayerDepth);
            }
        }

        public bool IsPointInObject(Vector2 point)
        {
            switch (AutoHitTestMode)
            {
                case AutoHitTestModes.Rectangle:
                    return IsPointInObject_RectangleTest(point);
                case AutoHitTestModes.Ellipse:
                    return IsPointInObject_EllipseTest(point);
            }
            return false;
        }

        protected bool IsPointInObject_RectangleTest(Vector2 point)
        {
            // Both coordinates are divided by the horizontal scaling factor before testing against
            // BoundingBox. Rotation is ignored.
            float x = point.X / ResolutionCalculator.ScalingFactor.X;
            float y = point.Y / ResolutionCalculator.ScalingFactor.X;

            return BoundingBox.Contains((int)x, (int)y);
        }

        protected bool IsPointInObject_EllipseTest(Vector2 point)
        {
            Rectangle normalTextureBounds;
            var localPoint = Vector2.Zero;

            normalTextureBounds = BoundingBox;
            // The point is made relative to Position and then rotated by -Angle into the sprite's
            // unrotated frame.
            point -= this.Position;

            localPoint.X = (float) (Math.Cos(-Angle)*point.X - Math.Sin(-Angle)*point.Y);
            localPoint.Y = (float) (Math.Sin(-Angle)*point.X + Math.Cos(-Angle)*point.Y);

            // Adding Origin*Scale measures from the sprite's top-left corner. Subtracting half the
            // box size recentres on the middle. Dividing by the box size maps the ellipse to a
            // circle of radius 0.5. Example: a point 100 right of centre in a 200-wide box gives
            // 0.5 and counts as inside.
            localPoint += (Origin*Scale);
            localPoint -= new Vector2(normalTextureBounds.Width/2f, normalTextureBounds.Height/2f);
            localPoint /= new Vector2(normalTextureBounds.Width, normalTextureBounds.Height);

            return (localPoint.Length() <= 0.5f);
        }

        public override void Update(GameTime gameTime)
        {
            // The flag guarantees FirstUpdate runs once, on the first frame only.
            if (_firstUpdate)
            {
                FirstUpdate();
                _firstUpdate = false;
            }

            // Pulse and movement run before the opacity and animation steps that may remove the
            // object. The base update runs last.
            CheckPulse(gameTime);
            CheckForSpriteMovement();
            CheckForOpacityChange();
            CheckForSpriteAnimation();

            base.Update(gameTime);
        }

        /// <summary>
        /// Radians, used by Draw and the ellipse hit test.
        /// </summary>
        public float Angle;
        public bool  SpriteAnimationComplete;
        public bool  BounceLeft;
        public Vector2 InitialPosition;
        private float _spriteOpacity  = 0F;
        private bool _bounce;
        private bool _float;
        private bool _firstUpdate     = true;
        private float _timer          = 0F;
        private const float TimerAddition = 0.85F;
        private readonly float _yForce;
        private const float YGravity = 0.160F;
        private const float XForce = 3F;
        private const float XGravity = 0.001F;

        public SpriteEffects EffectForSprite;
        public bool Pulse;
        public Vector2 PositionTarget;

        public Texture2D SpriteTexture;
        public Rectangle SourceRect;

        /// <summary>
        /// Starts at 1 so a sprite is visible without a fade-in.
        /// </summary>
        protected float SpriteOpacity = 1F;
        protected float TargetOpacity = 1F;
        public float   OpacityWeight  = 0.05f;

        public AutoHitTestModes AutoHitTestMode = AutoHitTestModes.Rectangle;

        private bool _quicklyCollapse;
        private bool _explode;
        private bool _collapse;
        private bool _destroy;
        
        /// <summary>
        /// Milliseconds per pulse phase.
        /// </summary>
        internal int PulseTick = 2000;        
        private int _pulseTimer;
        private bool _pulseContracting;
        internal float PulseRate = 0.0005F;

        internal Color ColourTarget = Color.White;
        /// <summary>
        /// Multiplies BoundingBox size and offset without changing the drawn size.
        /// </summary>
        internal float BoundingBoxScale = 1F;
        public bool CollapseAnimationCompleted;
        /// <summary>
        /// Fraction of the remaining distance covered per frame by CheckForSpriteMovement.
        /// </summary>
        public float ObjectWeight = 0.2f;
    }
}
