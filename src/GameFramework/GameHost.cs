using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.PlatformSpecific;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tellera.GameFramework
{
    /// <summary>
    /// The game's host: holds the loaded content, the objects of the current screen and the
    /// registered game modes, and hands update and draw to the current mode.
    /// </summary>
    public class GameHost : Game
    {
        public static GameHost Current { get; private set; }

        public static SpriteFont GameFont { get; set; }
        public static Dictionary<string, SpriteFont> Fonts { get; } = new Dictionary<string, SpriteFont>();
        public static ReadWriteManager GameReadWrite { get; set; }

        public Dictionary<string, Texture2D> Textures { get; } = new Dictionary<string, Texture2D>();
        public Dictionary<string, SoundEffect> SoundEffects { get; } = new Dictionary<string, SoundEffect>();
        public List<GameObjectBase> GameObjects { get; } = new List<GameObjectBase>();

        /// <summary>
        /// Read once per update, so every object sees the same touches in a frame.
        /// </summary>
        public TouchCollection Touches { get; private set; }

        public GameKeyboardManager GameKeyboard { get; set; }
        public GameLocationMananger GameLocation { get; set; }
        public GameSettingsManager GameSettings { get; set; }
        public GameStoreManager GameStore { get; set; }
        public GameActionManager GameAction { get; set; }

        /// <summary>
        /// While set, no clickable object answers a tap.
        /// </summary>
        public bool DisableButtons { get; set; }

        private readonly List<GameModeBase> _gameModes = new List<GameModeBase>();

        public GameModeBase CurrentGameModeHandler { get; private set; }

        public GameHost()
        {
            Current = this;
        }

        /// <summary>
        /// Registers a mode; it is not reset or activated until it is set as the current mode.
        /// </summary>
        public void AddGameModeHandler(GameModeBase gameModeHandler)
        {
            _gameModes.Add(gameModeHandler);
        }

        public T GetGameModeHandler<T>() where T : GameModeBase
        {
            return _gameModes.OfType<T>().FirstOrDefault();
        }

        public void SetGameMode<T>() where T : GameModeBase
        {
            var mode = GetGameModeHandler<T>();
            CurrentGameModeHandler?.Deactivate();
            CurrentGameModeHandler = mode;
            mode.Activate();
        }

        /// <summary>
        /// Updating and drawing go over a copy of the list, since objects add and remove
        /// themselves while updating, and the battle is set up on a worker thread.
        /// </summary>
        public virtual void UpdateAll(GameTime gameTime)
        {
            foreach (var gameObject in GameObjects.ToArray())
            {
                gameObject.Update(gameTime);
            }
        }

        public void DrawSprites(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (var sprite in GameObjects.ToArray().OfType<SpriteObject>().Where(sprite => !(sprite is TextObject)))
            {
                sprite.Draw(gameTime, spriteBatch);
            }
        }

        public void DrawText(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (var text in GameObjects.ToArray().OfType<TextObject>())
            {
                text.Draw(gameTime, spriteBatch);
            }
        }

        /// <summary>
        /// The front-most sprite under the point: the smallest layer depth wins.
        /// </summary>
        public SpriteObject GetSpriteAtPoint(Vector2 point)
        {
            return GameObjects.OfType<SpriteObject>().Where(sprite => sprite.IsPointInObject(point))
                .OrderBy(sprite => sprite.LayerDepth).FirstOrDefault();
        }

        public void RemoveObject(GameObjectBase gameObject)
        {
            GameObjects.Remove(gameObject);
        }

        public void ClearObjectsOfType<T>() where T : GameObjectBase
        {
            GameObjects.RemoveAll(gameObject => gameObject is T);
        }

        private bool _mouseDown;

        /// <summary>
        /// With EnableMouseTouchPoint set, the left mouse button is one finger: DesktopGL does not
        /// turn the mouse into touches itself.
        /// </summary>
        private TouchCollection ReadTouches()
        {
            var touches = TouchPanel.GetState();
            if (touches.Count > 0 || !TouchPanel.EnableMouseTouchPoint)
                return touches;
            var mouse = Mouse.GetState();
            var wasDown = _mouseDown;
            _mouseDown = mouse.LeftButton == ButtonState.Pressed;
            if (!_mouseDown && !wasDown)
                return touches;
            var state = !_mouseDown ? TouchLocationState.Released : wasDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
            return new TouchCollection(new[] { new TouchLocation(1, state, mouse.Position.ToVector2()) });
        }

        protected override void Update(GameTime gameTime)
        {
            Touches = ReadTouches();
            CurrentGameModeHandler?.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            CurrentGameModeHandler?.Draw(gameTime);
            base.Draw(gameTime);
        }
    }
}
