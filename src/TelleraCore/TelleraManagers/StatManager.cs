/*
 * Builds and grows a creature's stats, and turns between XP, levels and progress fractions.
 * SetupStats sets the starting HP and stat maximums and then applies the creature's Demenor. After
 * the creature's Level has been raised, LevelUpStats replays each gained level through the
 * creature's Archetype table. In that table every stat is tied to a StatKey growth tier, and StatA
 * to StatD or AddToHp turn the tier into an increase. The XP helpers use a cubic curve with XP =
 * level³, and the evolve checks compare a saved level with a current one against fixed thresholds.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using System;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraManagers
{
    public static class StatManager
    {
        /// <summary>
        /// Passed as the upper argument to RandomNext wherever HP gets its random part, both at
        /// setup and on each level gained.
        /// </summary>
        private const byte HpVariance = 7;
        /// <summary>
        /// Starting maximum for every stat except HP, set in SetupStats before the Demenor
        /// adjustments are applied.
        /// </summary>
        public const byte BaselineStatValue = 5;
        /// <summary>
        /// Fixed part of the starting HP maximum. SetupStats adds a random amount from
        /// RandomNext(1, HpVariance) to it.
        /// </summary>
        public const byte BaselineHpValue = 60;
        /// <summary>
        /// Growth tiers that pick how much a stat gains. A is the most generous and D the least:
        /// for HP the base gain falls from 8 to 5, and for the other stats it is set by StatA to
        /// StatD.
        /// </summary>
        public enum StatKey { A, B, C, D }

        /// <summary>
        /// This is static and not const, so it can be changed at run time, and MaxXp follows any
        /// change because it recalculates on each read.
        /// </summary>
        public static byte MaxCreatureLevel = 30;
        /// <summary>
        /// EggMaxLevel and FoetusMaxLevel are the level thresholds that CheckForEggEvolve and
        /// CheckForFoetusEvolve test for crossings.
        /// </summary>
        public const byte EggMaxLevel = 1;
        public const byte FoetusMaxLevel = 9;

        /// <summary>
        /// Tier A gives +2 on every level divisible by 3 and nothing otherwise. Levels 1 to 30
        /// contain 10 such levels, for +20 in total. Level 0 also counts, because 0 % 3 == 0.
        /// </summary>
        private static int StatA(int lvl)
        {
            if (lvl % 3 == 0)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Tier B uses the same multiple-of-3 rule as A but gives only +1, for +10 over levels 1 to
        /// 30.
        /// </summary>
        private static int StatB(int lvl)
        {
            if (lvl % 3 == 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Tier C gives +1 on multiples of 4, which is 7 levels (4 to 28) in the range 1 to 30.
        /// </summary>
        private static int StatC(int lvl)
        {
            if (lvl % 4 == 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Tier D uses exactly the same rule and amount as C, so for non-HP stats the two tiers
        /// differ only in the HP base gain that AddToHp uses.
        /// </summary>
        private static int StatD(int lvl)
        {
            if (lvl % 4 == 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Total XP for the level cap, based on the cubic curve in LevelToXp: with MaxCreatureLevel
        /// at 30 this is 27000.
        /// </summary>
        public static int MaxXp
        {
            get { return LevelToXp(MaxCreatureLevel); }
        }

        /// <summary>
        /// Guards the zero case first, so a current value of 0 returns 0 even when max is 0, where
        /// division would give NaN. Other values divide directly and are not clamped to the range 0
        /// to 1.
        /// </summary>
        private static float Percentage(int current, float max)
        {
            if (current == 0)
            {
                return 0;
            }
            return current / max;
        }

        #region Stat Management
        // For original stat generation at the start of the creature's life
        private static void DemenorSetup(CreatureObject creature)
        {
            // Every case here adds +1 to two maximums and -1 to a third, so every listed Demenor
            // shifts the spread of stats by a net +1 overall. A Demenor value without a case
            // leaves the stats unchanged.
            switch (creature.Demenor)
            {
                case CreatureObject.Demenors.Dumb:
                    {
                        creature.Res.AlterStatMax(1);
                        creature.Spd.AlterStatMax(-1);
                        creature.Luk.AlterStatMax(1);
                    }
                    break;
                case CreatureObject.Demenors.Eager:
                    {
                        creature.Mag.AlterStatMax(-1);
                        creature.Spd.AlterStatMax(1);
                        creature.Acc.AlterStatMax(1);
                    }
                    break;
                case CreatureObject.Demenors.Bold:
                    {
                        creature.Str.AlterStatMax(1);
                        creature.Def.AlterStatMax(-1);
                        creature.Spd.AlterStatMax(1);
                    }
                    break;
                case CreatureObject.Demenors.Tough:
                    {
                        // HP gets only a flat +1 here, which is small next to its starting value
                        // of 60 and more.
                        creature.Hp.AlterStatMax(1);
                        creature.Def.AlterStatMax(1);
                        creature.Res.AlterStatMax(-1);
                    }
                    break;
                case CreatureObject.Demenors.Savant:
                    {
                        creature.Mag.AlterStatMax(1);
                        creature.Res.AlterStatMax(1);
                        creature.Acc.AlterStatMax(-1); 
                    }
                    break;
            }
        }

        /// <summary>
        /// HP growth is a base set by the tier (A 8, B 7, C 6, D 5) plus a random part from
        /// RandomNext(1, HpVariance). Unlike the other stats, HP gains something on every level,
        /// not only on multiples of 3 or 4. A key outside the switch leaves the increase at 0.
        /// </summary>
        public static void AddToHp(CreatureStat stat, StatKey key)
        {
            var increase = 0;
            switch (key)
            {
                case StatKey.A:
                    increase = 8 + RandomNumberCalculator.RandomNext(1, HpVariance);
                    break;
                case StatKey.B:
                    increase = 7 + RandomNumberCalculator.RandomNext(1, HpVariance);
                    break;
                case StatKey.C:
                    increase = 6 + RandomNumberCalculator.RandomNext(1, HpVariance);
                    break;
                case StatKey.D:
                    increase = 5 + RandomNumberCalculator.RandomNext(1, HpVariance);
                    break;
            }
            // The increase goes through IncreaseStatMax, so it raises the stat's maximum rather
            // than overwriting it.
            stat.IncreaseStatMax(increase);
        }

        /// <summary>
        /// Turns a tier and a level into a gain through StatA to StatD. For example, tier A at
        /// level 6 gives +2 and tier C at level 6 gives 0. A key outside the switch adds 0.
        /// </summary>
        private static void AddToStat(CreatureStat stat, int lvl, StatKey key)
        {
            var increase = 0;
            switch (key)
            {
                case StatKey.A:
                    increase = StatA(lvl);
                    break;
                case StatKey.B:
                    increase = StatB(lvl);
                    break;
                case StatKey.C:
                    increase = StatC(lvl);
                    break;
                case StatKey.D:
                    increase = StatD(lvl);
                    break;
            }
            stat.IncreaseStatMax(increase);
        }
        #endregion Stat Management

        /// <summary>
        /// Applies one level's growth: the archetype picks a tier for HP and for each of the seven
        /// other stats. Passing the same level twice applies its gains twice, which is why the
        /// caller must give each gained level exactly once. An archetype without a case gains
        /// nothing.
        /// </summary>
        private static void AddToStatsAccordingToLevel(CreatureObject creature, int lvl)
        {
            // Each archetype's row of tiers defines its character: its A-tier stats gain +2 every
            // third level, while its D-tier stats gain only +1 every fourth level.
            switch (creature.Archetype)
            {
                case CreatureObject.Archetypes.Weak:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.B);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.D);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.D);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Scrapper:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.A);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.C);
                        AddToStat(creature.Res, lvl, StatKey.D);
                        AddToStat(creature.Spd, lvl, StatKey.C);
                        AddToStat(creature.Acc, lvl, StatKey.D);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Apprentice:
                    {
                        AddToHp(creature.Hp, StatKey.C);
                        AddToStat(creature.Str, lvl, StatKey.D);
                        AddToStat(creature.Mag, lvl, StatKey.A);
                        AddToStat(creature.Def, lvl, StatKey.D);
                        AddToStat(creature.Res, lvl, StatKey.B);
                        AddToStat(creature.Spd, lvl, StatKey.C);
                        AddToStat(creature.Acc, lvl, StatKey.D);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Average:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.B);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.B);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.C);
                        AddToStat(creature.Acc, lvl, StatKey.C);
                        AddToStat(creature.Luk, lvl, StatKey.B);
                    }
                    break;
                case CreatureObject.Archetypes.Fighter:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.A);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.B);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.C);
                        AddToStat(creature.Acc, lvl, StatKey.C);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Mage:
                    {
                        AddToHp(creature.Hp, StatKey.D);
                        AddToStat(creature.Str, lvl, StatKey.D);
                        AddToStat(creature.Mag, lvl, StatKey.A);
                        AddToStat(creature.Def, lvl, StatKey.C);
                        AddToStat(creature.Res, lvl, StatKey.A);
                        AddToStat(creature.Spd, lvl, StatKey.B);
                        AddToStat(creature.Acc, lvl, StatKey.C);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Tank:
                    {
                        AddToHp(creature.Hp, StatKey.A);
                        AddToStat(creature.Str, lvl, StatKey.C);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.A);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.D);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Rogue:
                    {
                        AddToHp(creature.Hp, StatKey.C);
                        AddToStat(creature.Str, lvl, StatKey.C);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.D);
                        AddToStat(creature.Res, lvl, StatKey.D);
                        AddToStat(creature.Spd, lvl, StatKey.A);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.A);
                    }
                    break;
                case CreatureObject.Archetypes.Bruiser:
                    {
                        AddToHp(creature.Hp, StatKey.A);
                        AddToStat(creature.Str, lvl, StatKey.A);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.C);
                        AddToStat(creature.Res, lvl, StatKey.D);
                        AddToStat(creature.Spd, lvl, StatKey.D);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Warlock:
                    {
                        AddToHp(creature.Hp, StatKey.A);
                        AddToStat(creature.Str, lvl, StatKey.D);
                        AddToStat(creature.Mag, lvl, StatKey.B);
                        AddToStat(creature.Def, lvl, StatKey.C);
                        AddToStat(creature.Res, lvl, StatKey.B);
                        AddToStat(creature.Spd, lvl, StatKey.D);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Spellturner:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.B);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.C);
                        AddToStat(creature.Res, lvl, StatKey.A);
                        AddToStat(creature.Spd, lvl, StatKey.C);
                        AddToStat(creature.Acc, lvl, StatKey.C);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Archer:
                    {
                        AddToHp(creature.Hp, StatKey.C);
                        AddToStat(creature.Str, lvl, StatKey.B);
                        AddToStat(creature.Mag, lvl, StatKey.C);
                        AddToStat(creature.Def, lvl, StatKey.D);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.B);
                        AddToStat(creature.Acc, lvl, StatKey.A);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Battlemage:
                    {
                        AddToHp(creature.Hp, StatKey.C);
                        AddToStat(creature.Str, lvl, StatKey.B);
                        AddToStat(creature.Mag, lvl, StatKey.B);
                        AddToStat(creature.Def, lvl, StatKey.C);
                        AddToStat(creature.Res, lvl, StatKey.B);
                        AddToStat(creature.Spd, lvl, StatKey.B);
                        AddToStat(creature.Acc, lvl, StatKey.C);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Berserker:
                    {
                        AddToHp(creature.Hp, StatKey.C);
                        AddToStat(creature.Str, lvl, StatKey.A);
                        AddToStat(creature.Mag, lvl, StatKey.C);
                        AddToStat(creature.Def, lvl, StatKey.D);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.A);
                        AddToStat(creature.Acc, lvl, StatKey.C);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Paladin:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.D);
                        AddToStat(creature.Mag, lvl, StatKey.B);
                        AddToStat(creature.Def, lvl, StatKey.A);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.D);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.D);
                    }
                    break;
                case CreatureObject.Archetypes.Warrior:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.B);
                        AddToStat(creature.Mag, lvl, StatKey.B);
                        AddToStat(creature.Def, lvl, StatKey.B);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.B);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Sorceror:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.D);
                        AddToStat(creature.Mag, lvl, StatKey.A);
                        AddToStat(creature.Def, lvl, StatKey.D);
                        AddToStat(creature.Res, lvl, StatKey.A);
                        AddToStat(creature.Spd, lvl, StatKey.B);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Paragon:
                    {
                        AddToHp(creature.Hp, StatKey.A);
                        AddToStat(creature.Str, lvl, StatKey.B);
                        AddToStat(creature.Mag, lvl, StatKey.B);
                        AddToStat(creature.Def, lvl, StatKey.B);
                        AddToStat(creature.Res, lvl, StatKey.B);
                        AddToStat(creature.Spd, lvl, StatKey.B);
                        AddToStat(creature.Acc, lvl, StatKey.A);
                        AddToStat(creature.Luk, lvl, StatKey.C);
                    }
                    break;
                case CreatureObject.Archetypes.Swordmaster:
                    {
                        AddToHp(creature.Hp, StatKey.A);
                        AddToStat(creature.Str, lvl, StatKey.A);
                        AddToStat(creature.Mag, lvl, StatKey.D);
                        AddToStat(creature.Def, lvl, StatKey.B);
                        AddToStat(creature.Res, lvl, StatKey.C);
                        AddToStat(creature.Spd, lvl, StatKey.B);
                        AddToStat(creature.Acc, lvl, StatKey.A);
                        AddToStat(creature.Luk, lvl, StatKey.B);
                    }
                    break;
                case CreatureObject.Archetypes.Archmage:
                    {
                        AddToHp(creature.Hp, StatKey.B);
                        AddToStat(creature.Str, lvl, StatKey.D);
                        AddToStat(creature.Mag, lvl, StatKey.A);
                        AddToStat(creature.Def, lvl, StatKey.C);
                        AddToStat(creature.Res, lvl, StatKey.A);
                        AddToStat(creature.Spd, lvl, StatKey.A);
                        AddToStat(creature.Acc, lvl, StatKey.B);
                        AddToStat(creature.Luk, lvl, StatKey.B);
                    }
                    break;
            }
        }




        #region Creature Related 'Get' Methods
        /// <summary>
        /// Starts a creature's stats from the baseline values and then applies its Demenor.
        /// </summary>
        public static void SetupStats(CreatureObject creature)
        {
            // HP is set by direct assignment to MaxStatValue, so if DemenorSetup ran before this
            // line, the Tough +1 to HP would be lost.
            creature.Hp.MaxStatValue = BaselineHpValue + RandomNumberCalculator.RandomNext(1, HpVariance);
            creature.Str.SetStat(BaselineStatValue);
            creature.Mag.SetStat(BaselineStatValue);
            creature.Def.SetStat(BaselineStatValue);
            creature.Res.SetStat(BaselineStatValue);
            creature.Spd.SetStat(BaselineStatValue);
            creature.Acc.SetStat(BaselineStatValue);
            creature.Luk.SetStat(BaselineStatValue);
            // DemenorSetup runs last so that its adjustments sit on top of the baseline values.
            DemenorSetup(creature);
        }


        /// <summary>
        /// Expects creature.Level to hold the new level already, and levelsGained to be how many
        /// levels were just added. It then replays the growth for each of those levels in order.
        /// Dead creatures and non-positive counts return without any change.
        /// </summary>
        public static void LevelUpStats(CreatureObject creature, int levelsGained)
        {
            if (creature.IsDead)
            {
                return;
            }
            if (levelsGained <= 0)
            {
                return;
            }
            // Works back to the first newly gained level. For example, Level 7 with 3 levels
            // gained gives a start of 5, so the loop applies levels 5, 6 and 7. Only level 6 hits
            // the multiple-of-3 bonuses, and none of these levels is a multiple of 4.
            int startLevel = (creature.Level - levelsGained) + 1;
            for (int i = 0; i < levelsGained; i++)
            {
                int lvl = startLevel + i;
                AddToStatsAccordingToLevel(creature, lvl);
            }
        }
        #endregion

        #region Stat Related 'Get' Methods

        /// <summary>
        /// Matches the stat name exactly, so case matters. Any name not listed, such as "acc" or an
        /// empty string, falls back to Hp instead of failing, so callers cannot tell a bad name
        /// from a real "Hp".
        /// </summary>
        public static CreatureStat.StatTypes GetRelevantStat(string stat)
        {
            switch (stat)
            {
                case "Acc":
                    return CreatureStat.StatTypes.Acc;
                case "Def":
                    return CreatureStat.StatTypes.Def;
                case "Hp":
                    return CreatureStat.StatTypes.Hp;
                case "Luk":
                    return CreatureStat.StatTypes.Luk;
                case "Mag":
                    return CreatureStat.StatTypes.Mag;
                case "Res":
                    return CreatureStat.StatTypes.Res;
                case "Spd":
                    return CreatureStat.StatTypes.Spd;
                case "Str":
                    return CreatureStat.StatTypes.Str;
            }
            return CreatureStat.StatTypes.Hp;
        }

        /// <summary>
        /// Returns the creature's own stat object, so changes made through the result change the
        /// creature. A value without a case returns null.
        /// </summary>
        public static CreatureStat GetRelevantStat(CreatureObject creature, CreatureStat.StatTypes stat)
        {
            switch (stat)
            {
                case CreatureStat.StatTypes.Acc:
                    return creature.Acc;
                case CreatureStat.StatTypes.Def:
                    return creature.Def;
                case CreatureStat.StatTypes.Hp:
                    return creature.Hp;
                case CreatureStat.StatTypes.Luk:
                    return creature.Luk;
                case CreatureStat.StatTypes.Mag:
                    return creature.Mag;
                case CreatureStat.StatTypes.Res:
                    return creature.Res;
                case CreatureStat.StatTypes.Spd:
                    return creature.Spd;
                case CreatureStat.StatTypes.Str:
                    return creature.Str;
            }
            return null;
        }

        /// <summary>
        /// Uses the same exact-match names as the string overload above, but an unknown name here
        /// returns null instead of falling back to Hp.
        /// </summary>
        public static CreatureStat GetRelevantStat(CreatureObject creature, string stat)
        {
            switch (stat)
            {
                case "Acc":
                    return creature.Acc;
                case "Def":
                    return creature.Def;
                case "Hp":
                    return creature.Hp;
                case "Luk":
                    return creature.Luk;
                case "Mag":
                    return creature.Mag;
                case "Res":
                    return creature.Res;
                case "Spd":
                    return creature.Spd;
                case "Str":
                    return creature.Str;
            }
            return null;
        }

        #endregion

        #region General Stat 'Get' Methods
        /// <summary>
        /// Turns the enum into its name and defers to the string overload, so the colour mapping is
        /// kept in one place. Unmatched values give White.
        /// </summary>
        public static Color GetStatAssociatedColour(CreatureStat.StatTypes stat)
        {
            switch (stat)
            {
                case CreatureStat.StatTypes.Hp:
                    return GetStatAssociatedColour("Hp");
                case CreatureStat.StatTypes.Acc:
                    return GetStatAssociatedColour("Acc");
                case CreatureStat.StatTypes.Def:
                    return GetStatAssociatedColour("Def");
                case CreatureStat.StatTypes.Luk:
                    return GetStatAssociatedColour("Luk");
                case CreatureStat.StatTypes.Mag:
                    return GetStatAssociatedColour("Mag");
                case CreatureStat.StatTypes.Res:
                    return GetStatAssociatedColour("Res");
                case CreatureStat.StatTypes.Spd:
                    return GetStatAssociatedColour("Spd");
                case CreatureStat.StatTypes.Str:
                    return GetStatAssociatedColour("Str");
            }
            return Color.White;
        }

        /// <summary>
        /// Each stat name maps to one colour. Any other string, including a different letter case
        /// such as "hp", gives White.
        /// </summary>
        public static Color GetStatAssociatedColour(string stat)
        {
            switch (stat)
            {
                case "Hp":
                    return GameColours.Red;
                case "Acc":
                    return GameColours.Pink;
                case "Def":
                    return GameColours.BlueGrey;
                case "Luk":
                    return GameColours.Yellow;
                case "Mag":
                    return GameColours.Purple;
                case "Res":
                    return GameColours.Lime;
                case "Spd":
                    return GameColours.Orange;
                case "Str":
                    return GameColours.Teal;
            }
            return Color.White;
        }

        /// <summary>
        /// Picks a Demenor by index, using RandomNext(demenors.Length) on the values the enum
        /// declares, so the pool of candidates is whatever the enum holds.
        /// </summary>
        public static CreatureObject.Demenors GenerateDemenor()
        {
            var demenors = Enum.GetValues(typeof(CreatureObject.Demenors));
            return (CreatureObject.Demenors)demenors.GetValue(RandomNumberCalculator.RandomNext(demenors.Length));
        }
        #endregion

        #region XP Related 'Get' Methods
        #region Hunger

        /// <summary>
        /// Fed counts up toward 10, so hunger is the part of the scale still unfilled. For example,
        /// Fed at 7 gives (10 - 7) / 10 = 0.3, and Fed at 10 gives 0 through the zero guard in
        /// Percentage.
        /// </summary>
        public static float GetHungerPercentage(CreatureObject creature)
        {
            return Percentage(10 - creature.Fed.GetValue(), 10f);
        }
        #endregion Hunger

        #region Xp
        /// <summary>
        /// Measures progress within the current level on the cubic curve. For example, Level 2 with
        /// 10 XP gives min 8 and max 27, so the result is (10 - 8) / (27 - 8) = 2/19 ≈ 0.105. It
        /// trusts creature.Level rather than deriving the level from Xp.
        /// </summary>
        public static float GetXpPercentage(CreatureObject creature)
        {
            int level = creature.Level;
            float current = creature.Xp;
            float min = LevelToXp(level);
            float max = LevelToXp(level + 1);
            current -= min;
            max -= min;
            return current / max;
        }

        /// <summary>
        /// Previews progress as if ammount XP were added while the level stays where it is, so the
        /// result can go past 1. For example, Level 2 with 20 XP plus 10 gives (30 - 8) / 19 ≈
        /// 1.16.
        /// </summary>
        public static float GetXpPercentage(CreatureObject creature, int ammount)
        {
            int level = creature.Level;
            float current = creature.Xp + ammount - LevelToXp(level);
            float max = LevelToXp(level + 1) - LevelToXp(level);
            return current / max;
        }

        /// <summary>
        /// Rounding to 5 decimals before Floor keeps any tiny floating-point shortfall from
        /// Math.Pow from losing a whole point. For example, level 3 gives 27 and level 30 gives
        /// 27000.
        /// </summary>
        public static int LevelToXp(int level)
        {
            return (int)Math.Floor(Math.Round(Math.Pow(level, 3), 5));
        }

        /// <summary>
        /// Inverse of LevelToXp using a cube root. The rounding step matters here because
        /// Math.Pow(27, 1.0/3.0) comes out just below 3, and Floor alone would give 2. With
        /// rounding, 27 gives 3, 30 gives 3 and 26 gives 2.
        /// </summary>
        public static int XpToLevel(int xp)
        {
            return (int)Math.Floor(Math.Round(Math.Pow(xp, 1.0 / 3.0), 5));
        }

        /// <summary>
        /// Returns the total XP at which the next level starts, not the amount still needed. For
        /// example, level 2 gives 27.
        /// </summary>
        public static int XpForNextLevel(int level)
        {
            return LevelToXp(level + 1);
        }

        /// <summary>
        /// Gets the percentage value from the creature's current level to the next one
        /// </summary>
        public static float PercentageToNextLevel(CreatureObject creature)
        {
            // Gives the same result as GetXpPercentage(creature), getting the upper bound through
            // XpForNextLevel. For example, Level 3 with 40 XP gives (40 - 27) / (64 - 27) ≈ 0.351.
            int level = creature.Level;
            float current = creature.Xp - LevelToXp(level);
            float max = XpForNextLevel(level) - LevelToXp(level);
            return current / max;
        }
        #endregion

        #region Evolve Checks
        /// <summary>
        /// True whenever the level has gone up by any amount, so a multi-level jump is reported
        /// once, and the caller must work out how many levels were gained.
        /// </summary>
        public static bool CheckForLevelUp(int savedLevel, int currentLevel)
        {
            return currentLevel > savedLevel;
        }

        /// <summary>
        /// True only when the level crosses the threshold, from 9 or below to above 9. For example,
        /// saved 8 and current 10 gives true, while saved 10 and current 12 gives false, so it
        /// fires once per crossing.
        /// </summary>
        public static bool CheckForFoetusEvolve(int savedLevel, int currentLevel)
        {
            return savedLevel <= FoetusMaxLevel && currentLevel > FoetusMaxLevel;
        }

        /// <summary>
        /// Same crossing rule at level 1: saved 1 and current 2 gives true, and saved 2 and current
        /// 5 gives false.
        /// </summary>
        public static bool CheckForEggEvolve(int savedLevel, int currentLevel)
        {
            return savedLevel <= EggMaxLevel && currentLevel > EggMaxLevel;
        }

        #endregion
        #endregion
    }
}
