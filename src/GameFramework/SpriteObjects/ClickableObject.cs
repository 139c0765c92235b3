using Tellera.GameFramework.FrameworkManagers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tellera.GameFramework.SpriteObjects
{
    /// <summary>
    /// A sprite that answers taps. A tap is a touch that starts on the sprite and is lifted
    /// without leaving it; the update that sees the lift runs ClickAction and raises
    /// ActionComplete until the next update.
    /// </summary>
    public class ClickableObject : UiSpriteObject
    {
        public ClickableObject(GameHost game)
            : base(game)
        {
        }

        public ClickableObject(GameHost game, Vector2 position)
            : base(game, position)
        {
        }

        public ClickableObject(GameHost game, Vector2 position, Texture2D texture)
            : base(game, position, texture)
        {
        }

        public ClickableObject(GameHost game, Vector2 position, Texture2D texture, Color colour)
            : base(game, position, texture, colour)
        {
        }

        /// <summary>
        /// Disabled buttons are drawn at this share of their colour.
        /// </summary>
        private const float DisabledShade = 0.5f;

        private bool _pressed;

        public SoundEffect ClickSound { get; set; }

        public bool ActionComplete { get; private set; }

        public bool DisablePermanently { get; set; }

        public bool Focus { get; set; }

        /// <summary>
        /// Only a mark for the code that sets it; a locked button still answers taps.
        /// </summary>
        public bool Unlocked { get; set; }

        public virtual bool Activated { get; set; }

        public void DisableButton()
        {
            Enabled = false;
            SpriteColour = Color.Lerp(ColourTarget, Color.Black, DisabledShade);
            SpriteIconColour = Color.Lerp(SpriteIconColourTarget, Color.Black, DisabledShade);
            TextIconColour = Color.Lerp(TextIconColourTarget, Color.Black, DisabledShade);
        }

        public void EnableButton()
        {
            Enabled = true;
            SpriteColour = ColourTarget;
            SpriteIconColour = SpriteIconColourTarget;
            TextIconColour = TextIconColourTarget;
        }

        public void SetSpriteIconColour(Color colour)
        {
            SpriteIconColour = SpriteIconColourTarget = colour;
        }

        public virtual void ClickAction(GameTime gameTime)
        {
            ClickSound?.Play();
        }

        public virtual bool IsSpriteAtPoint(Vector2 point)
        {
            return IsPointInObject(point);
        }

        /// <summary>
        /// While the game is paused, only what lies in front of the pause fader answers, which is
        /// the pop-up and its own buttons.
        /// </summary>
        private bool CanBeTapped()
        {
            if (!Enabled || DisablePermanently || CurrentGame.DisableButtons)
                return false;
            if (GameActionManager.GamePaused && GameActionManager.Fader != null)
                return LayerDepth < GameActionManager.Fader.LayerDepth;
            return true;
        }

        private void CheckForTap(GameTime gameTime)
        {
            var held = false;
            foreach (var touch in CurrentGame.Touches)
            {
                if (touch.State == TouchLocationState.Released)
                    continue;
                held = true;
                var onSprite = IsSpriteAtPoint(touch.Position);
                if (touch.State == TouchLocationState.Pressed && onSprite && CanBeTapped())
                    _pressed = true;
                else if (!onSprite)
                    _pressed = false;
            }

            Selected = _pressed;
            if (held || !_pressed)
                return;

            _pressed = false;
            Selected = false;
            if (!CanBeTapped())
                return;
            ActionComplete = true;
            ClickAction(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            ActionComplete = false;
            CheckForTap(gameTime);
            base.Update(gameTime);
        }
    }
}
