/*
 * Background ocean sprite that bobs up and down. Each Update adds the elapsed milliseconds to a
 * timer and moves the sprite MoveRate units vertically. The direction reverses whenever the timer
 * reaches MoveTick.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.Background
{
    public class OceanObject : SpriteObject
    {
        const string OceanKey = "BgOcean";

        private int _moveTimer;
        private bool _moveUp;

        /// <summary>
        /// Length of one leg in milliseconds. Example: at 60 updates a second, 2000 ms is about 120
        /// updates, which at 0.05 each is roughly 6 units up or down.
        /// </summary>
        internal int MoveTick = 2000;
        internal float MoveRate = 0.05f;

        public OceanObject(TelleraMainGame game, Vector2 position) : base(game, position, game.Textures[OceanKey]) { }

        private void MoveOcean(GameTime gameTime)
        {
            _moveTimer += gameTime.ElapsedGameTime.Milliseconds;

            // The direction flips every MoveTick milliseconds.
            if (_moveTimer >= MoveTick)
            {
                // The timer resets to zero, so any time past MoveTick is not carried into the next
                // leg.
                _moveTimer = 0;
                _moveUp = !_moveUp;
            }

            Vector2 newPosition = Position;

            if (_moveUp)
            {
                newPosition -= new Vector2(0, MoveRate);
            }
            else
            {
                newPosition += new Vector2(0, MoveRate);
            }

            SetPosition(newPosition);
        }

        public override void Update(GameTime gameTime)
        {
            MoveOcean(gameTime);

            base.Update(gameTime);
        }
    }
}
