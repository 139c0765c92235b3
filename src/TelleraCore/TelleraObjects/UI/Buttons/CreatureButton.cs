/*
 * Navigation button drawn with the creature icon decorator texture that shows the given creature's
 * icon as its sprite icon. Its navigation location is not set here.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    internal class CreatureButton : NavButton
    {
        private const string TextureConst = "CreatureIconDecorator";

        public CreatureButton(TelleraMainGame game, Vector2 position, Vector2 scale, CreatureObject creature) : base(game, position, game.Textures[TextureConst], scale)
        {
            SpriteIcon = creature.Icon;
        }
    }
}
