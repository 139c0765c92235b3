using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraManagers
{
    /// <summary>
    /// The creature's one active desire: a food it wants. Feeding it that food fulfils it for
    /// experience. With no desire the active one has an empty key, so it can always be saved.
    /// </summary>
    public static class DesireManager
    {
        private static readonly CreatureDesire NoDesire = new CreatureDesire("");

        public static CreatureDesire ActiveDesire { get; private set; } = NoDesire;

        public static bool HasDesire
        {
            get { return !string.IsNullOrEmpty(ActiveDesire.DesireKey); }
        }

        public static void ClearDesire()
        {
            ActiveDesire = NoDesire;
        }

        /// <summary>
        /// An empty key, as a save with no desire holds, clears the desire.
        /// </summary>
        public static void AddDesireBasedOnKey(TelleraMainGame game, string desireKey)
        {
            if (string.IsNullOrEmpty(desireKey))
            {
                ClearDesire();
                return;
            }
            var food = GameFileAccess.GetFood(game, desireKey);
            ActiveDesire = new CreatureDesire(desireKey, CreatureDesire.TypeOfDesire.Food, food.Rarity);
        }

        public static void CheckIfDesireIsFufilled(string itemKey)
        {
            if (!HasDesire || ActiveDesire.DesireKey != itemKey)
                return;
            ClearDesire();
            var creature = DataManager.Creature;
            creature.AddXp(XpGenerator.GenerateXpDesire(creature));
            DataManager.SaveFile();
        }

        public static Texture2D SelectSicknessIcon(TelleraMainGame game, CreatureObject creature)
        {
            switch (creature.Sickness.GetSeverity())
            {
                case SicknessStat.SicknessSeverity.Severe:
                    return game.Textures["Sick3"];
                case SicknessStat.SicknessSeverity.Medium:
                    return game.Textures["Sick2"];
                default:
                    return game.Textures["Sick1"];
            }
        }
    }
}
