/*
 * Base creature stat holding a current value, a minimum, a maximum and an additive bonus, starting
 * at 5 within 1 to 10. The Increase and Decrease wrappers route to AlterStat and AlterStatMax,
 * which subclasses override to change the clamping. Percentage changes are scaled by the maximum
 * and always move at least one point. StatIncreased and SeverityChanged are one-shot flags:
 * reading true clears them, so only the first reader after a change sees it.
 */
using System;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class CreatureStat
    {
        /// <summary>
        /// WellKept is true at 7 or above; it uses the raw current value, not the bonus.
        /// </summary>
        private const byte HighValue = 7;
        private int _bonusValue;
        protected const byte BasicStatMin = 1;
        protected const byte BasicStatMax = 10;
        public int CurrentStatValue;
        protected CreatureObject Creature;
        private bool _statIncreased;
        private bool _severityChanged;
        protected int MinStatValue = BasicStatMin;
        public int MaxStatValue = BasicStatMax;

        public CreatureStat(StatTypes statType)
        {
            StatType = statType;
            CurrentStatValue = 5;
        }

        public CreatureStat(StatTypes statType, CreatureObject creature) : this(statType)
        {
            Creature = creature;
        }

        public StatTypes StatType { get; }

        public string Name
        {
            get
            {
                switch (StatType)
                {
                    case StatTypes.Def:
                        return "Def";
                    case StatTypes.Hp:
                        return "Hp";
                    case StatTypes.Luk:
                        return "Luk";
                    case StatTypes.Mag:
                        return "Mag";
                    case StatTypes.Res:
                        return "Res";
                    case StatTypes.Spd:
                        return "Spd";
                    case StatTypes.Str:
                        return "Str";
                    case StatTypes.Acc:
                        return "Acc";
                    case StatTypes.Affection:
                        return "Affection";
                    case StatTypes.Attention:
                        return "Attention";
                    case StatTypes.Discipline:
                        return "Discipline";
                    // The Fed stat reports the name "Hunger"; None and any unlisted value give
                    // null.
                    case StatTypes.Fed:
                        return "Hunger";
                    case StatTypes.Happiness:
                        return "Happiness";
                    case StatTypes.Hygine:
                        return "Hygine";
                    case StatTypes.Sickness:
                        return "Sickness";
                    default:
                        return null;
                }
            }
        }

        public bool WellKept
        {
            get
            {
                return CurrentStatValue >= HighValue;
            }
        }

        public bool StatIncreased
        {
            get
            {
                if (!_statIncreased) return false;
                _statIncreased = false;
                return true;
            }
            set { _statIncreased = value; }
        }

        public bool SeverityChanged
        {
            get
            {
                if (!_severityChanged) return false;
                _severityChanged = false;
                return true;
            }
            set { _severityChanged = value; }
        }

        /// <summary>
        /// Example: max 10 and amount 0.05 give 0.5, raised to 1; amount -0.05 gives -0.5, lowered
        /// to -1. An amount of zero counts as positive and yields +1.
        /// </summary>
        private static float EnsureAChange(float amount, float calculated)
        {
            if (amount < 0)
            {
                if (calculated > -1) return -1;
            }
            else
            {
                if (calculated < 1) return 1;
            }
            return calculated;
        }

        public virtual int GetValue()
        {
            // Only GetValue adds the bonus; GetPercentage, WellKept and all clamping use
            // CurrentStatValue alone.
            return CurrentStatValue + _bonusValue;
        }

        public virtual float GetPercentage()
        {
            // A maximum of zero or below returns 0 rather than dividing by it.
            if (MaxStatValue <= 0) return 0f;
            return (float)CurrentStatValue / MaxStatValue;
        }

        public virtual void SetStat(int i)
        {
            // Both values take i, and any value at or below the minimum snaps both to it:
            // SetStat(1) and SetStat(-3) each give 1 with the default minimum of 1.
            MaxStatValue = CurrentStatValue = i;
            if (MaxStatValue <= MinStatValue || CurrentStatValue <= MinStatValue)
                MaxStatValue = CurrentStatValue = MinStatValue;
        }

        public virtual void UpdateStat(int i)
        {
            // UpdateStat clamps the value into the minimum to maximum range without touching the
            // maximum.
            CurrentStatValue = i;
            if (CurrentStatValue < MinStatValue) { CurrentStatValue = MinStatValue; }
            if (CurrentStatValue > MaxStatValue) { CurrentStatValue = MaxStatValue; }
        }

        public virtual void AlterStat(int i)
        {
            var oldValue = CurrentStatValue;
            CurrentStatValue += i;
            // Only the minimum is enforced here, so the base class lets the value rise above
            // MaxStatValue; SetValueStat adds the upper clamp.
            if (CurrentStatValue < MinStatValue) { CurrentStatValue = MinStatValue; }
            if (CurrentStatValue > oldValue)
                StatIncreased = true;
        }

        public void AlterStatByPercentage(float amount)
        {
            var calculated = MaxStatValue * amount;
            calculated = EnsureAChange(amount, calculated);
            // Convert.ToInt32 rounds halves to even: max 10 with 0.25 gives 2.5, which becomes 2.
            AlterStat(Convert.ToInt32(calculated));
        }

        public virtual void AlterStatMax(int i)
        {
            MaxStatValue += i;
            // Changing the maximum here also refills the current value to the new maximum.
            CurrentStatValue = MaxStatValue;
        }

        public virtual void DecreaseStatByPercentage(float amount)
        {
            AlterStatByPercentage(-amount);
        }

        public virtual void IncreaseStatByPercentage(float amount)
        {
            AlterStatByPercentage(amount);
        }

        public void IncreaseStatMax(int i)
        {
            AlterStatMax(i);
        }

        public void DecreaseStatMax(int i)
        {
            // DecreaseStatMax forces a negative change, whereas DecreaseStat negates
            // unconditionally, so DecreaseStat(-2) raises the stat.
            if (i > 0) { i *= -1; }
            AlterStatMax(i);
        }

        public virtual void IncreaseStat(int i)
        {
            AlterStat(i);
        }

        public virtual void DecreaseStat(int i)
        {
            i *= -1;
            AlterStat(i);
        }

        public virtual SicknessStat.SicknessSeverity GetSeverity()
        {
            return SicknessStat.SicknessSeverity.None;
        }

        public void BonusValue(int i)
        {
            // Bonuses accumulate; nothing in this class clears them.
            _bonusValue += i;
        }

        public void SetMaxAndCurrent(int max, int current)
        {
            // SetStat sets the maximum first, then UpdateStat clamps the current value into range:
            // max 8 with current 12 ends at 8.
            SetStat(max);
            UpdateStat(current);
        }

        public enum StatTypes
        {
            None,
            Hp,
            Str,
            Mag,
            Def,
            Res,
            Spd,
            Acc,
            Luk,
            Affection,
            Attention,
            Discipline,
            Fed,
            Happiness,
            Hygine,
            Sickness,
        }
    }
}
