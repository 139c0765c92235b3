/*
 * Egg item that, when used, hatches a creature through the game data, counts the hatch in
 * UserStats.EggsHatched and then runs the base item use. An optional creature key picks a specific
 * creature; otherwise the key-less HatchNewCreature overload is used.
 */
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    public class ItemEgg : Item
    {
        public readonly string CreatureKey;

        /// <summary>
        /// The name doubles as the item key; rarity is Strange, the type is Egg, and a click plays
        /// EggSound.
        /// </summary>
        public ItemEgg(TelleraMainGame game, string name, Texture2D texture, string description, int value)
            : base(game, name, name, texture, description, ItemRarity.Strange, value, ItemTypes.Egg)
        {
            ClickSound = game.SoundEffects["EggSound"];
        }

        public ItemEgg(TelleraMainGame game, string name, Texture2D texture, string description, int value, string creatureKey)
            : this(game, name, texture, description, value)
        {
            CreatureKey = creatureKey;
        }

        private void HatchEgg()
        {
            // Falls back to the key-less HatchNewCreature both when no key was given and when the
            // key is not among GetAllCreatureKeys, so an unknown key never reaches GetCreature.
            if (CreatureKey == null)
            {
                TelleraGame.Data.HatchNewCreature(TelleraGame);
            }
            else
            {
                var creatureKeysList = GameFileAccess.GetAllCreatureKeys(TelleraGame);
                if (creatureKeysList.Contains(CreatureKey))
                {
                    var targetCreature = GameFileAccess.GetCreature(TelleraGame, CreatureKey);
                    TelleraGame.Data.HatchNewCreature(TelleraGame, targetCreature);
                }
                else
                {
                    TelleraGame.Data.HatchNewCreature(TelleraGame);
                }
            }
        }

        public override void UseItem()
        {
            HatchEgg();
            UserStats.EggsHatched++;
            base.UseItem();
        }

    }
}
