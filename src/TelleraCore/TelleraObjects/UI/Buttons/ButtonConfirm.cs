/*
 * A round confirm button with the confirm icon, whose constructor replaces the base default click
 * sound with the one under the Confrim key.
 */
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    internal class ButtonConfirm : ButtonObject
    {
        private const string TextureConst = "ButtonRound";
        private const string ConfirmTextureConst = "ButtonIconConfirm";


        public ButtonConfirm(TelleraMainGame game, Vector2 position) : 
            base(game, position, game.Textures[TextureConst])
        {
            ClickSound = game.SoundEffects["Confrim"];
            SpriteIcon = game.Textures[ConfirmTextureConst];
        }
    }
}
