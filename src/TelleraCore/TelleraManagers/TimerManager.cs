/*
 * Advances the creature's care stats and periodic updates from wall-clock time and tracks when an
 * adventure gift becomes available. CheckTimers measures the seconds since DataManager.TimeOfSave
 * and, once at least a minute has passed, adds them to four stat accumulators whose whole ticks go
 * to DataManager. It then checks the hour-based stamps in UpdateTimes for the 8, 6, 12 and 24 hour
 * updates and saves. Stat accumulators keep leftover seconds between runs, while interval stamps
 * reset to now when they fire. All state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;

using Tellera.TelleraCore.TelleraManagers;
using Tellera.GameFramework;
using User = Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraManagers
{
    public static class TimerManager
    {
        private const int MinuteInSeconds = 60;
        private const int HourInSeconds = 3600;

        private const int TimerTickStatsInSeconds = MinuteInSeconds;

        public static DateTime TimeOfLastAdventure;

        private const int TimerTickAdventure = 600; // 10 mins means adventure time!
        private static double _timerAdventure;

        private const int TimerTickAffection = HourInSeconds; // an hour
        private const int TimerTickHp = 6 * HourInSeconds; // 6 hours
        private const int TimerTickFed = 5 * HourInSeconds; // 5 hours
        private const int TimerTickPoop = 8 * HourInSeconds; // 8 hours

        private const byte EighthDay = 8;
        private const byte QuarterDay = 6;
        private const byte HalfDay = 12;
        private const byte FullDay = 24;

        public static DateTime TimeOfSave = TimeCalculator.GetTimeNow();

        public static double TimerAffection = 0;
        public static double TimerFed = 0;
        public static double TimerHp = 0;
        public static double TimerPoop = 0;

        /// <summary>
        /// Last firing time of each hour interval, keyed by its length in hours; every key starts
        /// at the time the class is initialised.
        /// </summary>
        public static Dictionary<int, DateTime> UpdateTimes = new Dictionary<int, DateTime>
        {
            {EighthDay, TimeCalculator.GetTimeNow()},
            {QuarterDay, TimeCalculator.GetTimeNow()},
            {HalfDay, TimeCalculator.GetTimeNow()},
            {FullDay, TimeCalculator.GetTimeNow()}
        };

        static void TickTimers(DateTime timeNow, double totalSeconds)
        {
            CheckCreatureUpdates(timeNow, totalSeconds);
            CheckEighthDayUpdates(timeNow);
            CheckQuarterDayUpdates(timeNow);
            CheckHalfDayUpdates(timeNow);
            CheckDailyUpdates(timeNow);
        }

        /// <summary>
        /// Whole ticks in the accumulated time: 40000 seconds at an 18000-second tick gives 2, and
        /// anything under one tick gives 0.
        /// </summary>
        static int TimesTicked(double timer, int tick)
        {
            if (timer < tick)
            {
                return 0;
            }

            return ((int)Math.Floor(timer / tick));
        }

        static double TimesTickedToSeconds(int timesTicked, int tick)
        {
            return timesTicked * tick;
        }

        /// <summary>
        /// Counts the whole intervals passed since the interval's stamp, but only when more than
        /// one interval has elapsed; exactly one interval returns 0. Firing resets the stamp to
        /// now, so the remainder is dropped: 14.5 hours on the 6-hour interval returns 2 and the
        /// extra 2.5 hours are not carried.
        /// </summary>
        static int HoursTicked(DateTime timeNow, int interval)
        {
            var lastUpdateForDaily = GetUpdateTime(interval);
            var hoursSinceLastStep = TimeCalculator.Compare(timeNow, lastUpdateForDaily).TotalHours;

            if (hoursSinceLastStep <= interval)
            {
                return 0;
            }

            UpdateTimes[interval] = timeNow;
            return (int)Math.Floor(hoursSinceLastStep / interval);
        }

        /// <summary>
        /// The fed tick is 5 hours scaled by the badge alteration and rounded, so 0.8 gives 14400
        /// seconds. Whole ticks are subtracted and the remainder kept: 40000 seconds at that tick
        /// reports 2 and leaves 11200.
        /// </summary>
        static void CheckTimerFed(double seconds)
        {
            TimerFed += seconds;

            var reduceTimerTickFed = Convert.ToInt32(Math.Round(TimerTickFed*User.UserBadgeData.TimerFedAlteration));
            var ticked = TimesTicked(TimerFed, reduceTimerTickFed);

            if (ticked <= 0)
            {
                return;
            }

            TimerFed -= TimesTickedToSeconds(ticked, reduceTimerTickFed);
            DataManager.UpdateFed(ticked);
        }

        static void CheckTimerPoop(double seconds)
        {
            TimerPoop += seconds;

            // The same scaled tick as CheckTimerFed, driven by TimerHygineAlteration.
            var reduceTimerTickPoop = Convert.ToInt32(Math.Round(TimerTickPoop * User.UserBadgeData.TimerHygineAlteration));
            var ticked = TimesTicked(TimerPoop, reduceTimerTickPoop);

            if (ticked <= 0)
            {
                return;
            }

            TimerPoop -= TimesTickedToSeconds(ticked, reduceTimerTickPoop);
            DataManager.UpdatePoop(ticked);
        }

        /// <summary>
        /// HP and affection use fixed ticks of 6 hours and 1 hour, without badge scaling.
        /// </summary>
        static void CheckTimerHp(double seconds)
        {
            TimerHp += seconds;
            var ticked = TimesTicked(TimerHp, TimerTickHp);

            if (ticked <= 0)
            {
                return;
            }

            TimerHp -= TimesTickedToSeconds(ticked, TimerTickHp);
            DataManager.UpdateHp(ticked);
        }

        static void CheckTimerAffection(double seconds)
        {
            TimerAffection += seconds;
            var ticked = TimesTicked(TimerAffection, TimerTickAffection);

            if (ticked <= 0)
            {
                return;
            }

            TimerAffection -= TimesTickedToSeconds(ticked, TimerTickAffection);
            DataManager.UpdateAffectionAndDiscipline(ticked);
        }

        /// <summary>
        /// Each of these calls DataManager even when zero intervals have passed.
        /// </summary>
        static void CheckEighthDayUpdates(DateTime timeNow)
        {
            DataManager.EighthDayUpdates(HoursTicked(timeNow, EighthDay));
        }

        static void CheckQuarterDayUpdates(DateTime timeNow)
        {
            DataManager.QuarterDayUpdates(HoursTicked(timeNow, QuarterDay));
        }

        static void CheckHalfDayUpdates(DateTime timeNow)
        {
            DataManager.HalfDayUpdates(HoursTicked(timeNow, HalfDay));
        }

        static void CheckDailyUpdates(DateTime timeNow)
        {
            DataManager.DailyUpdates(HoursTicked(timeNow, FullDay));
        }

        /// <summary>
        /// Does nothing until at least 60 seconds have passed since DataManager.TimeOfSave.
        /// Otherwise the save time moves to now before the timers tick and the file is saved, so
        /// the same elapsed seconds are not counted again on the next call.
        /// </summary>
        public static void CheckTimers(TelleraMainGame game)
        {
            var timeNow = TimeCalculator.GetTimeNow();
            var totalSeconds = TimeCalculator.Compare(timeNow, DataManager.TimeOfSave).TotalSeconds;

            if (totalSeconds < TimerTickStatsInSeconds)
            {
                return;
            }

            DataManager.TimeOfSave = timeNow;
            TickTimers(timeNow, totalSeconds);
            DataManager.SaveFile();
        }

        /// <summary>
        /// Zeros every accumulator and stamps every known interval with the current time, so
        /// nothing fires until a full interval elapses again. The keys are copied first because the
        /// loop writes into the dictionary.
        /// </summary>
        public static void ResetTimers()
        {
            _timerAdventure = 0;
            TimerAffection = 0;
            TimerFed = 0;
            TimerHp = 0;
            TimerPoop = 0;

            var timeNow = TimeCalculator.GetTimeNow();

            foreach (var interval in UpdateTimes.Keys.ToList())
            {
                UpdateTimes[interval] = timeNow;
            }
        }

        /// <summary>
        /// An unknown interval is stamped with now on first request, so its first HoursTicked check
        /// returns 0.
        /// </summary>
        public static DateTime GetUpdateTime(int interval)
        {
            if (!UpdateTimes.ContainsKey(interval))
            {
                UpdateTimes[interval] = TimeCalculator.GetTimeNow();
            }

            return UpdateTimes[interval];
        }

        /// <summary>
        /// Inserts or overwrites the stamp for an interval.
        /// </summary>
        public static void AddUpdateTime(int interval, DateTime time)
        {
            if (UpdateTimes.ContainsKey(interval))
            {
                UpdateTimes[interval] = time;
                return;
            }

            UpdateTimes.Add(interval, time);
        }

        /// <summary>
        /// A dead creature skips the stat timers and buff check; since CheckTimers still moves the
        /// save time, that elapsed time is not banked for later.
        /// </summary>
        static void CheckCreatureUpdates(DateTime timeNow, double totalSeconds)
        {
            var alive = !DataManager.Creature.IsDead;

            if (!alive)
            {
                return;
            }

            CheckTimerFed(totalSeconds);
            CheckTimerPoop(totalSeconds);
            CheckTimerHp(totalSeconds);
            CheckTimerAffection(totalSeconds);

            DataManager.Creature.CheckBuff(timeNow);
        }


        /// <summary>
        /// Unlike the stat timers, this recomputes the elapsed seconds from TimeOfLastAdventure on
        /// each call rather than accumulating them; once 600 seconds have passed it clears the
        /// timer, restamps and flags a gift.
        /// </summary>
        public static void CheckTimerAdventure()
        {
            var timeNow = TimeCalculator.GetTimeNow();
            _timerAdventure = TimeCalculator.Compare(timeNow, TimeOfLastAdventure).TotalSeconds;

            if (TimesTicked(_timerAdventure, TimerTickAdventure) <= 0)
            {
                return;
            }

            _timerAdventure = 0;
            TimeOfLastAdventure = timeNow;
            DataManager.AdventureGiftAvailable = true;
        }

        /// <summary>
        /// Fraction of the 600-second wait still remaining as of the last CheckTimerAdventure call:
        /// 150 seconds elapsed gives 0.75, and right after a gift it returns 1.
        /// </summary>
        public static float PercentageOfTimeUntilAdventureGift()
        {
            var timeSinceLastAdventure = _timerAdventure/TimerTickAdventure;
            return 1 - (float)timeSinceLastAdventure;
        }

        public static TimeSpan CompareTimeToNow(DateTime timeToCompare)
        {
            return TimeCalculator.Compare(TimeCalculator.GetTimeNow(), timeToCompare);
        }



    }
}
