/*
 * A clickable sprite for one crafting slot. It shows its item's own texture, or the game's
 * "NoFood" texture when it is built without an item.
 */
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;

public class CraftingButton : ClickableObject
{
    public Item AssociatedItem;
	private const string DefaultTexture = "NoFood";
	public byte IndexLocation;

    /// <summary>
    /// AssociatedItem stays null with this constructor, so callers must check it before use.
    /// </summary>
    public CraftingButton(TelleraMainGame game, Vector2 position) : base(game, position, game.Textures[DefaultTexture])
    {
    }
    public CraftingButton(TelleraMainGame game, Vector2 position, Item item) : base(game, position, item.SpriteTexture)
    {
        AssociatedItem = item;
    }
}
