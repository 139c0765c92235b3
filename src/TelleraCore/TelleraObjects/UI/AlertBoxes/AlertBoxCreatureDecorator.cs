/*
 * Draws the creature icon decorator for alert boxes. It is a UI sprite on a fixed texture that
 * holds the given icon, is scaled to 0.8 and pulses each frame.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    internal class AlertBoxCreatureDecorator : UiSpriteObject
    {
        private const string TextureName = "CreatureIconDecorator";

        public AlertBoxCreatureDecorator(GameHost game, Vector2 position, Texture2D icon)
            : base(game, position, game.Textures[TextureName])
        {
            SpriteIcon = icon;
            SetScale(new Vector2(0.8f));
        }

        public override void Update(GameTime gameTime)
        {
            // The pulse is applied before the base update runs.
            PulseObject(gameTime);
            base.Update(gameTime);
        }
    }
}
