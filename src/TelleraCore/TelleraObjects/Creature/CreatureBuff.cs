/*
 * Applies and removes a set of named stat bonuses on a creature: each key picks a stat through
 * StatManager.GetRelevantStat, and its value goes to that stat's BonusValue. Enabling and
 * disabling walk the same dictionary, so its contents must stay unchanged between the two calls
 * for the amounts to match.
 */
using System;
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class CreatureBuff
    {
        public readonly Dictionary<string, int> BuffDictionary;
        public DateTime TimeActivated;

        public CreatureBuff(Dictionary<string, int> buffDictionary, DateTime timeActivated)
        {
            BuffDictionary = buffDictionary;
            TimeActivated = timeActivated;
        }

        public string Description
        {
            get { return TonicGenerator.GenerateDescriptionBuff(BuffDictionary, false); }
        }

        public void EnableBuff(CreatureObject creature)
        {
            foreach (var buff in BuffDictionary)
            {
                StatManager.GetRelevantStat(creature, buff.Key).BonusValue(buff.Value);
            }
        }

        public void DisableBuff(CreatureObject creature)
        {
            foreach (var buff in BuffDictionary)
            {
                // The amount is negated to undo EnableBuff's call, so a buff of {key: 5} passes
                // BonusValue(5) when enabled and BonusValue(-5) here.
                StatManager.GetRelevantStat(creature, buff.Key).BonusValue(-buff.Value);
            }
        }
    }
}
