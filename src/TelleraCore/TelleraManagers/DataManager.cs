/*
 * Keeps the player's profile and creature in static state shared across the game, loads them when
 * constructed and saves them back through the XML readers and writers. The game file's root is
 * loaded once and used for the user statistics, the creature, the timers and the info data, while
 * the user and the shop come from their own files. Each frame, Update has TimerManager check the
 * timers. The static methods that take tick or hour counts apply the creature's timed changes.
 * When the creature dies, its clean-up runs once and the player is given an egg if they hold none,
 * so a new creature can be begun with the shared managers reset.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraManagers
{
    /// <summary>
    /// Holds the player's creature and profile, loads them from the three save files at start,
    /// writes them back, and runs the creature's timed life from the timers.
    /// </summary>
    public class DataManager : GameComponentObject
    {
        /// <summary>
        /// Static and set only by the constructor, so the static update methods that use it need a
        /// DataManager to have been built first.
        /// </summary>
        private static TelleraMainGame _game;
        /// <summary>
        /// The creature whose death has already been handled. It is compared by reference, so a
        /// later creature, even one of the same kind, is handled afresh.
        /// </summary>
        private static CreatureObject _deathHandledFor;

        public static UserObject User { get; set; }
        public static CreatureObject Creature { get; set; }
        public static Item FeedButtonItem { get; set; }
        /// <summary>
        /// Starts at the current time, so a game without a saved timer block measures from
        /// start-up.
        /// </summary>
        public static DateTime TimeOfSave { get; set; } = TimeCalculator.GetTimeNow();
        public static bool ShownLvlUpAnimation { get; set; } = true;
        public static bool AdventureGiftAvailable { get; set; }

        public DataManager(TelleraMainGame game) : base(game)
        {
            _game = game;
            LoadGame(game);
        }

        #region Loading

        private static XElement LoadRoot(string fileName)
        {
            // Returns null when LoadFile returns null, and that null is passed on to the reader.
            return GameHost.GameReadWrite.LoadFile(fileName)?.Root;
        }

        /// <summary>
        /// User statistics are read first, since reading the creature may already touch them. A
        /// missing or unreadable creature starts a new game with an egg.
        /// </summary>
        private static void LoadGame(TelleraMainGame game)
        {
            var gameData = LoadRoot(GameFileAccess.GameFileName);
            ReadFromXml.ReadUserStats(gameData);

            User = ReadFromXml.ReadSavedUser(game, LoadRoot(GameFileAccess.UserFileName));
            if (User == null)
            {
                User = new UserObject(game);
                User.SetUserIcon(GameFileAccess.GetBadgeFirst(game));
            }

            var shop = ReadFromXml.ReadSavedShop(game, LoadRoot(GameFileAccess.ShopFileName));
            if (shop != null)
                ShopManager.Shop = shop;

            var creature = ReadFromXml.ReadSavedCreature(game, gameData);
            if (creature == null)
            {
                // The return skips the timer and info data, leaving the timers as BeginNewCreature
                // reset them.
                StartNewGame(game);
                return;
            }
            SetUserCreature(creature);
            ReadTimerData(gameData.Element("TimerData"));
            ReadInfoData(game, gameData.Element("InfoData"));
        }

        private static void StartNewGame(TelleraMainGame game)
        {
            NotificationManager.ShowHello(game);
            BeginNewCreature(game, GameFileAccess.GetRandomCreature(game));
        }

        private static double ReadDouble(XElement data, string name)
        {
            var element = data.Element(name);
            // A missing element reads as 0. The invariant culture reads a '.' decimal separator
            // whatever the device's culture is.
            return element == null ? 0 : double.Parse(element.Value, CultureInfo.InvariantCulture);
        }

        private static void ReadTimerData(XElement timerData)
        {
            if (timerData == null)
                return;
            TimerManager.TimerAffection = ReadDouble(timerData, "timerAffection");
            TimerManager.TimerFed = ReadDouble(timerData, "timerFed");
            TimerManager.TimerHp = ReadDouble(timerData, "timerHp");
            TimerManager.TimerPoop = ReadDouble(timerData, "timerPoop");
            // These two elements have no fallback: if either one is missing, reading Value throws.
            TimeOfSave = TimeCalculator.ParseTimeUtc(timerData.Element("timeOfSave").Value);
            TimerManager.TimeOfLastAdventure = TimeCalculator.ParseTimeUtc(timerData.Element("timeOfAdventure").Value);
            // Each update element adds one interval with its time. Descendants finds these
            // elements at any depth under the timer block.
            foreach (var update in timerData.Descendants("update"))
            {
                TimerManager.AddUpdateTime(int.Parse(update.Attribute("interval").Value, CultureInfo.InvariantCulture),
                    TimeCalculator.ParseTimeUtc(update.Attribute("time").Value));
            }
        }

        private static void ReadInfoData(TelleraMainGame game, XElement infoData)
        {
            if (infoData == null)
                return;
            var feedKey = infoData.Element("feedButtonItem")?.Value;
            // The item is looked up by key in the user's inventory, so the user must already be
            // loaded. An empty key, or an item the user no longer holds, leaves the feed button
            // item null.
            FeedButtonItem = string.IsNullOrEmpty(feedKey) ? null : User.GetItemInventory().FirstOrDefault(item => item.Key == feedKey);
            // bool.Parse accepts only true or false in any letter case and throws on any other
            // text.
            AdventureGiftAvailable = bool.Parse(infoData.Element("adventureGift").Value);
        }

        #endregion

        #region Saving

        /// <summary>
        /// Writes TimeOfSave as it stands: only the timers move it, so they keep measuring from the
        /// last time they ran.
        /// </summary>
        public static void SaveFile()
        {
            // Nothing is written before a creature exists.
            if (Creature == null)
                return;
            // One snapshot gathers the creature, its poop count and desire, the timers and the
            // user statistics, so all of them are written in a single call.
            WriteToXml.WriteSaveDataToXml(new SaveGameData
            {
                CreatureKey = Creature.Key,
                CreatureName = Creature.Name,
                CreatureDemenor = Creature.Demenor.ToString(),
                CreatureXp = Creature.Xp,
                CreatureStats = Creature.Stats,
                CreatureHasGift = Creature.HasGift,
                CreaturePoopCount = PoopManager.PoopList.Count,
                CreatureDesire = DesireManager.ActiveDesire,
                CreatureAbilities = Creature.GetAbilityKeyList(),
                CreatureEquippedAbilities = Creature.GetEquippedAbilities(),
                CreatureBuff = Creature.GetBuff(),
                TimerAffection = TimerManager.TimerAffection,
                TimerFed = TimerManager.TimerFed,
                TimerHp = TimerManager.TimerHp,
                TimerPoop = TimerManager.TimerPoop,
                TimeOfSave = TimeOfSave,
                TimeOfAdventure = TimerManager.TimeOfLastAdventure,
                FeedButtonItemKey = FeedButtonItem?.Key,
                AdventureGiftAvailable = AdventureGiftAvailable,
                UserStatsDictionary = UserStats.UserStatsDictionary,
                UserTimerDictionary = UserStats.UserTimerDictionary,
                CreaturesDefeated = UserStats.CreaturesDefeated,
                LocationsFound = UserStats.LocationsFound
            });
        }

        public static void SaveUser()
        {
            WriteToXml.WriteNpcToXml(User);
        }

        public static void SaveShop()
        {
            WriteToXml.WriteNpcToXml(ShopManager.Shop);
        }

        #endregion

        #region Timed updates

        public static void UpdateFed(int ticks)
        {
            Creature.Fed.DecreaseStat(ticks);
        }

        public static void UpdatePoop(int ticks)
        {
            PoopManager.AddPoop(_game, Creature, ticks);
        }

        /// <summary>
        /// A sick creature loses health on each tick; a healthy one loses nothing.
        /// </summary>
        public static void UpdateHp(int ticks)
        {
            // The loop stops as soon as the creature dies, so a large tick count after a long
            // absence does not go on calling SufferFromSickness. Example: with 5 ticks and death
            // on the second call, the loop runs twice.
            for (var i = 0; i < ticks && !Creature.IsDead; i++)
                Creature.SufferFromSickness();
        }

        /// <summary>
        /// Every hour the creature wants attention again and its discipline wears off; a happy
        /// creature grows fonder of the player, an unhappy one less so.
        /// </summary>
        public static void UpdateAffectionAndDiscipline(int ticks)
        {
            Creature.Attention.DecreaseStat(ticks);
            Creature.Discipline.DecreaseStat(ticks);
            if (Creature.IsUnhappy)
                Creature.Affection.DecreaseStat(ticks);
            else
                Creature.Affection.IncreaseStat(ticks);
        }

        public static void EighthDayUpdates(int hoursTicked)
        {
            // Nothing happens for a zero or negative count or for a dead creature. The count only
            // gates the call, so many elapsed hours still give a single sickness check.
            if (hoursTicked <= 0 || Creature.IsDead)
                return;
            Creature.CheckIfSick();
            Creature.UpdateVisualsForSickness();
        }

        public static void QuarterDayUpdates(int hoursTicked)
        {
            if (hoursTicked <= 0 || Creature.IsDead)
                return;
            // One gift chance per call, however many hours have passed.
            Creature.PossiblyGiveGift();
        }

        public static void HalfDayUpdates(int hoursTicked)
        {
            // A new desire is added only when none is active, and its food is picked at random
            // from all foods.
            if (hoursTicked <= 0 || Creature.IsDead || DesireManager.HasDesire)
                return;
            var foods = GameFileAccess.GetFoodAll(_game);
            DesireManager.AddDesireBasedOnKey(_game, RandomNumberCalculator.RandomEntryFromList(foods).Key);
        }

        public static void DailyUpdates(int hoursTicked)
        {
            if (hoursTicked <= 0)
                return;
            // Unlike the other periodic updates, this one runs even while the creature is dead.
            ShopManager.RefreshShop = true;
            NotificationManager.ShowShopRefreshNotification(_game);
        }

        #endregion

        #region Creature life

        /// <summary>
        /// Runs every frame while the creature is dead; what dies with it is cleared once.
        /// </summary>
        public static void CheckIfCreatureIsDead(TelleraMainGame game)
        {
            // The reference check makes the clean-up and the save run once per creature. A later
            // creature that dies is a different reference, so it is handled again.
            if (!Creature.IsDead || _deathHandledFor == Creature)
                return;
            _deathHandledFor = Creature;
            Creature.HasGift = false;
            DesireManager.ClearDesire();
            PoopManager.PoopList.Clear();
            PoopManager.DisplayedPoops = 0;
            // Saved at once, so the cleared gift, desire and poops are stored with the dead
            // creature.
            SaveFile();
        }

        /// <summary>
        /// A dead creature can only be replaced from an egg, so a player without one is given one.
        /// </summary>
        public static void CheckIfUserHasEgg(TelleraMainGame game)
        {
            if (!Creature.IsDead)
                return;
            // Any egg already held ends the check, so no egg is given while one is held.
            if (User.GetItemInventory().Any(item => item.ItemType == Item.ItemTypes.Egg))
                return;
            var egg = EggGenerator.GenerateEgg(game);
            // With no room in the inventory, the egg is discarded and the player still has none.
            if (User.EnoughSpaceInInventory(egg))
                User.AddItemToInventory(egg);
        }

        public void HatchNewCreature(TelleraMainGame game)
        {
            HatchNewCreature(game, GameFileAccess.GetRandomCreature(game));
        }

        public void HatchNewCreature(TelleraMainGame game, CreatureObject creature)
        {
            // BeginNewCreature does not save, so the save follows it here. StartNewGame, at load,
            // leaves saving until later.
            BeginNewCreature(game, creature);
            SaveFile();
        }

        /// <summary>
        /// A new creature starts as an egg with the first abilities of its kind, with nothing left
        /// over from the one before; the player is asked to name it.
        /// </summary>
        private static void BeginNewCreature(TelleraMainGame game, CreatureObject creature)
        {
            PoopManager.PoopList.Clear();
            PoopManager.DisplayedPoops = 0;
            DesireManager.ClearDesire();
            // Resetting the timers and setting TimeOfSave to now keeps the new creature from being
            // charged for time that passed before it began.
            TimerManager.ResetTimers();
            TimeOfSave = TimeCalculator.GetTimeNow();
            creature.GenerateCreatureAbilities();
            SetUserCreature(creature);
            // Runs after SetUserCreature, so the notification gets the new creature through
            // Creature.
            NotificationManager.ShowNameNotification(game, Creature);
        }

        private static void SetUserCreature(CreatureObject creature)
        {
            Creature = creature;
            ShownLvlUpAnimation = true;
            // Once it is the user's, its cry is the one of its life stage.
            creature.SetupCreatureCry();
        }

        #endregion

        public override void Update(GameTime gameTime)
        {
            TimerManager.CheckTimers(_game);
            TimerManager.CheckTimerAdventure();
            base.Update(gameTime);
        }
    }
}
