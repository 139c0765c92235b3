/*
 * Clickable sprite placed at a position, with or without a texture; both constructors pass their
 * arguments to ClickableObject and add no state or behaviour of their own.
 */
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    public class InventoryObject : ClickableObject
    {
        public InventoryObject(TelleraMainGame game, Vector2 position) : base(game, position) { }

        public InventoryObject(TelleraMainGame game, Vector2 position, Texture2D texture) : base(game, position, texture) { }
    }
}
