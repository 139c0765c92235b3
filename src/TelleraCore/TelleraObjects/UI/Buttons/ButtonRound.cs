/*
 * Round button that loads the "ButtonRound" texture for its position-only and scaled constructors.
 * The text constructor takes its texture from the caller instead.
 */
namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    class ButtonRound : ButtonObject
    {
        const string TextureName = "ButtonRound";

        const string TextureDecoratorName = "";

        public ButtonRound(TelleraMainGame game, Microsoft.Xna.Framework.Vector2 position) : base(game, position, game.Textures[TextureName]) { }

        public ButtonRound(TelleraMainGame game, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Vector2 scale) : base(game, position, game.Textures[TextureName], scale) { }

        public ButtonRound(TelleraMainGame game, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Graphics.Texture2D texture, string text) : base(game, position, texture, text) { }
    }
}
