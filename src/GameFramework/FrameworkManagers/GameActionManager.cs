/*
 * Pauses the game behind a fading overlay and tracks when the pause ends. PauseGame replaces any
 * fader with a new one, sets GamePaused, starts the fade-in and adds the fader to the current
 * game's objects. UnpauseGame clears the flag and fades the fader out. On each Update,
 * CheckForFader ends the pause if the fader is no longer among the game objects.
 */
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;

namespace Tellera.GameFramework.FrameworkManagers
{
    public class GameActionManager : GameComponentObject
    {
        private const float InitialAmount = 0f;
        private const float FadeAmount = 0.7f;
        public static FaderObject Fader;
        private static bool _checkFader;

        public GameActionManager(GameHost game) : base(game)
        {
            // This fader is not added to the game objects; the first PauseGame or ResetGameAction
            // replaces or clears it.
            Fader = new FaderObject(game, GameColours.LightBlack);
        }

        public static bool GamePaused { get; set; }

        public void DisableButtons(GameHost game)
        {
        }

        public void EnableButtons(GameHost game)
        {
        }

        public static void ResetGameAction()
        {
            if (CurrentGame.GameObjects.Contains(Fader))
                CurrentGame.GameObjects.Remove(Fader);
            Fader = null;
            GamePaused = false;
            _checkFader = false;
        }

        public static void PauseGame()
        {
            PauseGame(GameColours.LightBlack, FadeAmount);
        }

        public static void PauseGame(Color faderColour)
        {
            PauseGame(faderColour, FadeAmount);
        }

        public static void PauseGame(Color faderColour, float fadeAmount)
        {
            PauseGame(faderColour, fadeAmount, InitialAmount);
        }

        public static void PauseGame(Color faderColour, float fadeAmount, float initialAmount)
        {
            // Removing the old fader first means that two pauses in a row leave one overlay rather
            // than two stacked ones.
            ResetGameAction();
            Fader = new FaderObject(CurrentGame, faderColour, fadeAmount, initialAmount);
            GamePaused = true;
            Fader.FadeInObject();
            CurrentGame.GameObjects.Add(Fader);
        }

        public static void UnpauseGame()
        {
            GamePaused = false;
            if (Fader != null)
            {
                Fader.FadeOutAndDestroyObject();
                _checkFader = true;
            }
        }

        public void CheckForFader()
        {
            if (!GamePaused)
                return;
            // Catches a fader that left the object list by some other path, so GamePaused cannot
            // stay true with no overlay shown.
            if (!CurrentGame.GameObjects.Contains(Fader))
                GamePaused = false;
        }

        public override void Update(GameTime gameTime)
        {
            if (_checkFader && Fader != null && Fader.FadeOutComplete && CurrentGame.Touches.Count <= 0)
                _checkFader = false;

            CheckForFader();
            base.Update(gameTime);
        }
    }
}
