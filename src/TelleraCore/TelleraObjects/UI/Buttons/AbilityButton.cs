/*
 * A clickable ability button on the skill-button texture, taking its icon from the given ability
 * and its EquipmentSlot from the slot argument.
 */
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    public class AbilityButton : ClickableObject
    {
        public ItemAbility AssociatedSkill;
        public CreatureObject.EquipmentSlot EquipmentSlot;
        
        private const string TextureName = "SkillButton";


        public AbilityButton(TelleraMainGame game, Vector2 position, ItemAbility ability, CreatureObject.EquipmentSlot slot)
            : base(game, position, game.Textures[TextureName])
        {
            
            
            // With no ability the button is locked and shows no icon, and AssociatedSkill stays
            // null.
            if (ability == null)
            {
                Unlocked = false;
                SpriteIcon = null;
            }
            else
            {
                SpriteIcon = ability.GetAbilityIcon();

                

                AssociatedSkill = ability;
                EquipmentSlot = ability.EquippedSlot;
            }

            // EquipmentSlot always ends as the slot argument, in both branches.
            EquipmentSlot = slot;


        }
    }
}
