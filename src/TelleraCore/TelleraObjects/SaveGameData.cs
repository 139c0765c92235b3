/*
 * Flat container for one save: creature identity, stats, desire, abilities and buff, care timers,
 * save and adventure times, and user statistics. It has no behaviour. As a struct it is copied on
 * assignment, but its dictionaries and lists are references, so copies share them.
 */
using System;
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;
using Tellera.GameFramework.FrameworkCalculators;

namespace Tellera.TelleraCore.TelleraObjects
{
    public struct SaveGameData
    {
        public string CreatureKey;
        public string CreatureName;
        public string CreatureDemenor;
        public int CreatureXp;
        /// <summary>
        /// A default-constructed SaveGameData leaves this and every other collection null, and both
        /// DateTime fields at DateTime.MinValue.
        /// </summary>
        public Dictionary<string, CreatureStat> CreatureStats;
        public bool CreatureHasGift;
        public int CreaturePoopCount;
        public CreatureDesire CreatureDesire;
        public List<string> CreatureAbilities;
        public Dictionary<string, string> CreatureEquippedAbilities;
        public CreatureBuff CreatureBuff;
        public double TimerAffection;
        public double TimerFed;
        public double TimerHp;
        public double TimerPoop;
        public DateTime TimeOfSave;
        public DateTime TimeOfAdventure;
        public string FeedButtonItemKey;
        public bool AdventureGiftAvailable;
        public Dictionary<string,int> UserStatsDictionary;
        public Dictionary<string,DateTime> UserTimerDictionary;
        public Dictionary<string,int> CreaturesDefeated;
        public List<long> LocationsFound;
    }
}
