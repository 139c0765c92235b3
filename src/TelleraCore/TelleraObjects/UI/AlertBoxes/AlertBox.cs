/*
 * Builds alert boxes that draw with the texture stored under the "AlertBox" key in the game's
 * texture table. Each constructor passes its text, title, subtitle, icon or item through to a
 * UiBox base constructor. The ability and confirm-item alerts derive from it and override its
 * actions.
 */
namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    /// <summary>
    /// Replesentation of an alert box to display text to the player
    /// Other alert box derivatives inherit from this
    /// </summary>
    public class AlertBox : UiBox
    {
        /// <summary>
        /// Every constructor looks up this key in game.Textures, so a texture must be registered
        /// under it before any alert box is built.
        /// </summary>
        const string TextureConst = "AlertBox";

        public AlertBox(TelleraMainGame game) : base(game, game.Textures[TextureConst]) { }

        /// <summary>
        /// Only this overload also assigns Description from the text, after the base constructor
        /// has run.
        /// </summary>
        public AlertBox(TelleraMainGame game, string text) : base(game, game.Textures[TextureConst], text)
        {
            Description = text;
        }

        public AlertBox(TelleraMainGame game, string text, string title) : base(game, game.Textures[TextureConst], text, title) { }

        public AlertBox(TelleraMainGame game, string text, string title, string subTitle) : base(game, game.Textures[TextureConst], text, title, subTitle) { }

        public AlertBox(TelleraMainGame game, string text, string title, Microsoft.Xna.Framework.Graphics.Texture2D icon) : base(game, game.Textures[TextureConst], text, title, "", icon) { }

        public AlertBox(TelleraMainGame game, string text, string title, Items.Item item) : base(game, game.Textures[TextureConst], text, title, item) { }

        public AlertBox(TelleraMainGame game, string text, string title, string subTitle, Items.Item item) : base(game, game.Textures[TextureConst], text, title, subTitle, item) { }

        public AlertBox(TelleraMainGame game, Items.Item item) : base(game, game.Textures[TextureConst], item) { }
    }
}
