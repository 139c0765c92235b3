using Microsoft.Xna.Framework;

namespace Tellera.GameFramework
{
    /// <summary>
    /// Anything the host keeps in its object list and updates each frame: sprites and handlers.
    /// </summary>
    public class GameObjectBase
    {
        /// <summary>
        /// Without a game the object falls back to the host that was created last.
        /// </summary>
        public GameObjectBase() : this(GameHost.Current)
        {
        }

        public GameObjectBase(GameHost game)
        {
            CurrentGame = game;
            Enabled = true;
        }

        protected GameHost CurrentGame { get; private set; }

        /// <summary>
        /// A disabled object stays in the game but does not answer taps.
        /// </summary>
        public bool Enabled { get; set; }

        public virtual void Update(GameTime gameTime)
        {
        }
    }
}
