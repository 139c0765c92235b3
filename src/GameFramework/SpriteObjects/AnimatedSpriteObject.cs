/*
 * Steps a sprite sheet's source rectangle through its frames as game time passes. SetFrame turns a
 * frame index into a source rectangle. Animate adds the elapsed milliseconds to a timer and moves
 * on one frame each time FrameTime is reached. Update runs Animate only while unpaused and with a
 * texture set. Setting FrameNumber restarts at frame 0 while setting FrameSize keeps the current
 * frame, so the constructor sets FrameNumber before FrameSize.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.GameFramework.SpriteObjects
{
    /// <summary>
    /// A sprite sheet played frame by frame: FrameNumber columns by rows of FrameSize pixels,
    /// read left to right, top to bottom.
    /// </summary>
    public class AnimatedSpriteObject : SpriteObject
    {
        /// <summary>
        /// Milliseconds each frame is shown.
        /// </summary>
        public int FrameTime = 80;

        private Point _frameSize;
        private Point _frameNumber = new Point(1, 1);
        private int _frame;
        private int _frameTimer;

        public AnimatedSpriteObject(GameHost game)
            : base(game)
        {
        }

        public AnimatedSpriteObject(GameHost game, Vector2 position, Texture2D texture, Point frameSize, Point frameNumber)
            : base(game, position, texture)
        {
            FrameNumber = frameNumber;
            FrameSize = frameSize;
            Origin = TextureCalculator.FrameCentre(frameSize);
        }

        public bool LoopAnimation { get; set; } = true;

        /// <summary>
        /// Set once the last frame has been shown, and kept until the animation is reset.
        /// </summary>
        public bool AnimationLoopComplete { get; private set; }

        public bool IsPaused { get; private set; }

        public Point FrameSize
        {
            get { return _frameSize; }
            set
            {
                _frameSize = value;
                SetFrame(_frame);
            }
        }

        public Point FrameNumber
        {
            get { return _frameNumber; }
            set
            {
                _frameNumber = value;
                SetFrame(0);
            }
        }

        public Vector2 FrameSizeWithScale
        {
            get { return new Vector2(FrameSize.X * Scale.X, FrameSize.Y * Scale.Y); }
        }

        /// <summary>
        /// Never below 1, so a zero column or row count still gives one frame and the frame
        /// arithmetic stays in range.
        /// </summary>
        private int FrameCount
        {
            get { return System.Math.Max(1, FrameNumber.X * FrameNumber.Y); }
        }

        private void SetFrame(int frame)
        {
            _frame = frame;
            var columns = System.Math.Max(1, FrameNumber.X);
            // Example: with 4 columns of 32×32 frames, frame 6 is at column 6 % 4 = 2 and row 6 /
            // 4 = 1, giving the rectangle (64, 32, 32, 32).
            SourceRect = new Rectangle(frame % columns * FrameSize.X, frame / columns * FrameSize.Y, FrameSize.X, FrameSize.Y);
        }

        public void Pause()
        {
            IsPaused = true;
        }

        public void Unpause()
        {
            IsPaused = false;
        }

        public void ResetAnimation(bool randomInitialFrame)
        {
            _frameTimer = 0;
            AnimationLoopComplete = false;
            SetFrame(0);
            if (randomInitialFrame)
                RandomInitialFrame();
        }

        public void RandomInitialFrame()
        {
            SetFrame(RandomNumberCalculator.RandomNext(FrameCount));
        }

        private void Animate(GameTime gameTime)
        {
            _frameTimer += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (_frameTimer < FrameTime)
                return;
            // Subtracting FrameTime instead of zeroing the timer keeps the leftover time: with
            // FrameTime 80 and the timer at 95, the next frame is due after 65 more milliseconds.
            // Only one frame advances per update, even when several FrameTime spans have passed.
            _frameTimer -= FrameTime;

            var next = _frame + 1;
            if (next < FrameCount)
            {
                SetFrame(next);
                return;
            }
            // With LoopAnimation false the last frame stays shown. In both cases the flag stays
            // true until ResetAnimation clears it.
            AnimationLoopComplete = true;
            if (LoopAnimation)
                SetFrame(0);
        }

        public override void Update(GameTime gameTime)
        {
            if (!IsPaused && SpriteTexture != null)
                Animate(gameTime);
            base.Update(gameTime);
        }
    }
}
