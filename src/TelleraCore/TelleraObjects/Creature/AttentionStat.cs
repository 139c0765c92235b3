/*
 * Attention stat ranging 1 to 10 that also grants XP. Before applying a change, AlterStat trims
 * the increase to the room left below the maximum. It then adds one XpGenerator.GenerateXpHygine
 * award per point actually gained. Decreases grant nothing.
 */
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class AttentionStat : SetValueStat
    {
        public AttentionStat(CreatureObject creature) : base(StatTypes.Attention, creature, 1,10)
        {
        }

        public override void AlterStat(int i)
        {
            var increase = i;
            if (CurrentStatValue + increase > MaxStatValue)
            {
                // Example: current 8, max 10, i = 5 gives diff 3 and increase 2, so two awards;
                // base.AlterStat still receives 5 and clamps the value to 10.
                var diff = CurrentStatValue + increase - MaxStatValue;
                increase -= diff;
            }
            if (increase > 0)
            {
                for (var c = 0; c < increase; c++)
                {
                    var xpValue = XpGenerator.GenerateXpHygine(Creature);
                    Creature.AddXp(xpValue);
                }
            }
            base.AlterStat(i);
        }
    }
}
