/*
 * Bundles one battle action: the acting creature, its target and the ability used, plus two
 * animation flags.
 */
using Tellera.GameFramework;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraManagers
{
    public class BattleAction
    {
        public CreatureObject Source;
        public CreatureObject Target;
        public ItemAbility Ability;
        /// <summary>
        /// The constructor does not set either flag, so both start false.
        /// </summary>
        public bool DeployAnimation;
        public bool CheckForAnimationCompletion;

        public BattleAction(CreatureObject source, CreatureObject target, ItemAbility ability)
        {
            Source = source;
            Target = target;
            Ability = ability;
        }
    }
}
