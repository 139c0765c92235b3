/*
 * Base game component that stores each new component's host in one shared static field.
 */
using Microsoft.Xna.Framework;

namespace Tellera.GameFramework
{
    public class GameComponentObject : GameComponent
    {
        protected static GameHost CurrentGame;
        public GameComponentObject(GameHost game) : base(game)
        {
            CurrentGame = game;
        }
    }
}
