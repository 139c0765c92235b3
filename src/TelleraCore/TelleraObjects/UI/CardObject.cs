/*
 * Moves a clickable card on and off screen along the side named by its CardPosition, and flips a
 * selected card once it has finished moving. SlideInObject jumps the card off its side and slides
 * it back, and DismissCard disables the button and slides it out the same way. SelectCard disables
 * the button, sets a move target and arms Update. Once no move animation is running, Update plays
 * the card sound and shrinks ScaleX each frame until it reaches zero, then raises CardFlipped for
 * a single read.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI
{
    internal class CardObject : ClickableObject
    {
        public enum CardPositions
        {
            Top,
            Left,
            Right
        }

        private bool _cardFlipped;
        private bool _checkMoveStatus;

        public readonly CardPositions CardPosition;
        private bool _playSound;

        /// <summary>
        /// Given a bool value, is true when clicked. and set to false
        /// </summary>
        public bool CardFlipped
        {
            // Reading clears the flag, so only the first read after a flip returns true and any
            // later read returns false.
            get
            {
                if (_cardFlipped)
                {
                    _cardFlipped = false;
                    return true;
                }
                return false;
            }
            set { _cardFlipped = value; }
        }

        private int SlideY;
        private int SlideX;

        public CardObject(TelleraMainGame game, Vector2 position, Texture2D texture, CardPositions cardPosition) 
            : base(game, position, texture)
        {
            CardPosition = cardPosition;

            // The slide distance is twice the texture size: a 100x150 texture gives SlideX 200 and
            // SlideY 300.
            SlideY = texture.Height * 2;
            SlideX = texture.Width * 2;

            _playSound = true;
        }

        public void SlideInObject()
        {
            switch (CardPosition)
            {
                case CardPositions.Top:
                    // The card jumps back by the slide distance first and then slides the same
                    // distance, so it ends at the position it was given.
                    SetPosition(Position - new Vector2(0, SlideY));
                    SlideDownObject(SlideY);
                    break;
                case CardPositions.Left:
                    SetPosition(Position - new Vector2(SlideX, 0));
                    SlideRightObject(SlideX);
                    break;
                case CardPositions.Right:
                    SetPosition(Position + new Vector2(SlideX, 0));
                    SlideLeftObject(SlideX);
                    break;
            }
        }

        public void DismissCard()
        {
            DisableButton();

            switch (CardPosition)
            {
                case CardPositions.Top:
                    SlideUpObject(SlideY);
                    break;
                case CardPositions.Left:
                    SlideLeftObject(SlideX);
                    break;
                case CardPositions.Right:
                    SlideRightObject(SlideX);
                    break;
            }      
        }

        public void SelectCard(Vector2 newPosition)
        {
            DisableButton();

            PositionTarget = newPosition;
            _checkMoveStatus = true;
        }

        private void FlipCard()
        {
            FlipCardAnimation();

            // From a ScaleX of 1 with steps of 0.05 this takes about 20 Update calls. The <= test
            // is there because float subtraction may never land exactly on zero.
            if (ScaleX <= 0)
            {
                _checkMoveStatus = false;
                CardFlipped = true;
            }
        }

        private const float FlipStep = 0.05f;

        private void FlipCardAnimation()
        {
            if (ScaleY > 0)
                ScaleX -= FlipStep;
        }

        public override void Update(GameTime gameTime)
        {
            if (_checkMoveStatus && !MoveAnimationOccurring)
            {
                PlaySound();
                FlipCard();
            }

            base.Update(gameTime);
        }

        private void PlaySound()
        {
            // _playSound is set only in the constructor, so each card plays its sound once for its
            // whole lifetime.
            if (!_playSound)
                return;

            SoundEffectGenerator.PlayCardSoundEffect();

            _playSound = false;
        }
    }
}
