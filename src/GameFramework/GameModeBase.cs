using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Tellera.GameFramework
{
    /// <summary>
    /// One screen of the game. Only the current mode is updated and drawn; it works on the host's
    /// object list, which it builds in Reset.
    /// </summary>
    public class GameModeBase
    {
        public GameModeBase(GameHost game)
        {
            CurrentGame = game;
        }

        protected GameHost CurrentGame { get; private set; }

        protected List<GameObjectBase> GameObjects
        {
            get { return CurrentGame.GameObjects; }
        }

        public virtual void Reset()
        {
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }
}
