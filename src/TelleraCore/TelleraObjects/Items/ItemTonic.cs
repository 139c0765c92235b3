/*
 * Tonic item whose components are handed to the base Item; using it on a creature increments
 * UserStats.TonicsUsed before the base use runs.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    internal class ItemTonic : Item
    {
        public ItemTonic(TelleraMainGame game, string key, string name, Texture2D texture, string description, ItemRarity rarity, int value,
            List<ItemComponent> itemComponents, Texture2D tonicLiquidTexture, Color tonicLiquidColour)
            : base(game, key, name, texture, description, rarity, value, ItemTypes.Tonic, itemComponents)
        {
            // The liquid texture becomes the icon, and both the icon colour and its target colour
            // start as the liquid colour.
            SpriteIcon = tonicLiquidTexture;
            SpriteIconColourTarget = SpriteIconColour = tonicLiquidColour;
        }

        public override void UseItem(CreatureObject creature)
        {
            UserStats.TonicsUsed++;
            base.UseItem(creature);
        }
    }
}
