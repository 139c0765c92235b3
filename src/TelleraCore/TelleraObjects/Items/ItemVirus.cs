/*
 * Virus item with Strange rarity, the Syringe texture, the SyringeLiquid icon and VialSound, whose
 * associated skill comes from its first virus component.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    public class ItemVirus : Item
    {
        //CONST DATA
        private const string VirusSoundConst = "VialSound";
        private const string VirusTextureConst = "Syringe";
        private const string VirusIconConst = "SyringeLiquid";

        public ItemVirus(TelleraMainGame game, string key, string name, string description, int value, List<ItemComponent> itemComponents)
            : base(game, key, name, game.Textures[VirusTextureConst], description, ItemRarity.Strange, value, ItemTypes.Virus, itemComponents)
        {
            ClickSound = game.SoundEffects[VirusSoundConst];
            SpriteIcon = game.Textures[VirusIconConst];
        }

        /// <summary>
        /// Returns the skill of the first component that is both typed Virus and actually a
        /// VirusItemComponent; a plain ItemComponent typed Virus is skipped, and null comes back
        /// when none qualify.
        /// </summary>
        public override ItemAbility GetAssociatedSkill()
        {
            foreach (var component in GetItemComponents())
            {
                if (component.TypeOfComponent == ItemComponent.ItemComponents.Virus)
                {
                    var virus = component as VirusItemComponent;
                    if (virus != null)
                        return virus.AssociatedSkill;
                }
            }
            return null;
        }

    }
}
