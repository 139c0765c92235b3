/*
 * Toggles sound effects on and off, storing the volume as SoundEffectsVolume in GameSettings and
 * showing the state by which half of its texture is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;


namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    internal class AudioButton : ButtonObject
    {
        private const string TextureName = "AudioButton";


        public AudioButton(TelleraMainGame game, Vector2 position) :
            base(game, position, game.Textures[TextureName])
        {
            // A missing setting defaults to 1, so the button starts on.
            SetActivated(CurrentGame.GameSettings.GetValue("SoundEffectsVolume", 1f) > 0f);
        }



        private void SetActivated(bool activated)
        {
            if (!activated)
            {
                Activated = false;
                // The texture holds both states side by side. Off shows the left half, and on the
                // right half.
                SourceRect = new Rectangle(0, 0, SpriteTexture.Width / 2, SpriteTexture.Height);
                return;
            }

            Activated = true;
            SourceRect = new Rectangle(SpriteTexture.Width / 2, 0, SpriteTexture.Width / 2, SpriteTexture.Height);
        }



        public override void ClickAction(GameTime gameTime)
        {
            float volume = CurrentGame.GameSettings.GetValue("SoundEffectsVolume", 1f);

            // Any positive volume, such as 0.5, switches to 0, and only 0 switches back, always to
            // full volume 1.
            if (volume > 0f)
            {
                volume = 0f;
                SetActivated(false);
            }
            else
            {
                volume = 1f;
                SetActivated(true);
            }

            CurrentGame.GameSettings.SetValue("SoundEffectsVolume", volume);

            // The engine-wide master volume is set from the stored value so playback matches the
            // setting.
            SoundEffect.MasterVolume = CurrentGame.GameSettings.GetValue("SoundEffectsVolume", 1f);
            
            base.ClickAction(gameTime);
        }


        
    }
}
