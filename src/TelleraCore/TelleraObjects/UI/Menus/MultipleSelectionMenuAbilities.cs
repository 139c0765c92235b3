/*
 * Lets the player pick which of the creature's three ability slots receives an incoming item. The
 * menu shows one AbilityButton per slot, filled from the creature's current abilities. Choosing a
 * button equips the item in that slot, saves, and closes the menu; Cancel closes it without
 * changes.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.Menus
{
    public class MultipleSelectionMenuAbilities : MultipleSelectionMenu
    {
        public MultipleSelectionMenuAbilities(TelleraMainGame game, Item item) : base(game, item)
        {
            // Only the three slot buttons are shown. No decorator is set up, so Update's decorator
            // check returns early.
            var existingAbilities = FindEquippedAbilities(game);
            AssignItemsToDisplay(existingAbilities);

            LowerButtonLeft.Text = "Cancel";
            LowerButtonLeft.ClickSound = game.SoundEffects["DenySound"];
            ShowLowerButtonLeft();
        }

        /// <summary>
        /// Maps slot One, Two and Three to 0, 1 and 2; any other value falls back to 0.
        /// </summary>
        private static int EquipmentSlotToIndex(CreatureObject.EquipmentSlot slot)
        {
            switch (slot)
            {
                case CreatureObject.EquipmentSlot.One:
                    return 0;
                case CreatureObject.EquipmentSlot.Two:
                    return 1;
                case CreatureObject.EquipmentSlot.Three:
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// Builds exactly three buttons in slot order. Slots with nothing equipped keep a null
        /// ability, so their button is created with a null item.
        /// </summary>
        private static List<ClickableObject> FindEquippedAbilities(TelleraMainGame game)
        {
            var detectedAbilities = DataManager.Creature.EquippedAbilities;
            // A list of three nulls, so filling by index below is safe for any slot mapped to 0 to
            // 2.
            var result = new ItemAbility[3].ToList();

            var returnList = new List<ClickableObject>();

            foreach (var pair in detectedAbilities)
            {
                var index = EquipmentSlotToIndex(pair.Key);
                // If two entries map to the same index, the later one wins.
                result[index] = pair.Value;
            }

            for (var i = 0; i < 3; i++)
            {
                var item = result[i];
                var clickable = new AbilityButton(game, Vector2.Zero, item, CreatureObject.IndexToEquipmentSlot(i));

                returnList.Add(clickable);
            }
            return returnList;
        }

        /// <summary>
        /// Does nothing when the item is not an ItemAbility. Otherwise it equips it in the button's
        /// slot and writes the save file at once.
        /// </summary>
        private static void EquipAbility(TelleraMainGame game, Item item, AbilityButton target)
        {
            var ability = item as ItemAbility;
            if (ability == null) return;

            var slot = target.EquipmentSlot;

            DataManager.Creature.Equip(slot, ability);
            DataManager.SaveFile();
        }

        /// <summary>
        /// The menu is dismissed whether or not the equip happened, so a non-ability item simply
        /// closes the box.
        /// </summary>
        private void SelectAbility(ClickableObject clickableObject)
        {
            var abilityButton = clickableObject as AbilityButton;

            EquipAbility(TelleraGame, IncomingItem, abilityButton);

            DismissAlertBox();
        }

        protected override void SelectionAction(ClickableObject bagItemDecorator)
        {
            SelectAbility(bagItemDecorator);
        }
    }
}
