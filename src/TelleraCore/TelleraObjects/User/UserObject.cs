/*
 * Holds the player's own progress on top of the shared NPC model: known recipes, titles, unlocked
 * and active badges, and an inventory of 27 slots. AddItemToInventory places items one unit at a
 * time, topping up an unfilled stack of the same key before opening a new one.
 * EnoughSpaceInInventory runs that same routine on a separate list of copies to test a gift before
 * ResultOfGivingLoot commits it. Adding or removing items saves the user through DataManager when
 * game data is loaded. UserStats keeps play statistics in static dictionaries keyed by string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;

namespace Tellera.TelleraCore.TelleraObjects.User
{
    public class UserObject : NpcObject
    {
        public Dictionary<String, bool> UnlockedBadges = new Dictionary<String, bool>(); //String is badgeKey, bool determines if it's activated (true) or not (false), must start as not activated (false)

        public List<String> KnownRecipes = new List<String>(); //a list of item key's
        public UserObject(TelleraMainGame game) : base(game)
        {
            // The title list starts with "Novice" only; UserTitle stays unset until SetUserTitle
            // is called.
            UserTitles = new List<String>();
            AddTitle("Novice");

            Name = "";

            // This slot count is checked by AddItemToInventory: once inventory.Count reaches 27, a
            // unit only goes in if it tops up an unfilled stack of its own key.
            MaxInventorySpace = 27;
        }

        public List<String> UserTitles { get; private set; }
        public String UserTitle { get; private set; }

        public ItemBadge UserIcon { get; private set; }

        public Boolean KnowsRecipe(String key)
        {
            // AddToRecipeList relies on this list search to keep each key listed once.
            return KnownRecipes.Contains(key);
        }
        public void AddToRecipeList(String key)
        {
            if (KnowsRecipe(key))
                return;

            KnownRecipes.Add(key);
        }

        /// <summary>
        /// Both the per-key count and the overall total are raised. Defeating the same creature
        /// twice sets its key to 2 and adds 2 to TotalCreaturesDefeated.
        /// </summary>
        public void AddToCreaturesDefeated(CreatureObject creature)
        {
            if (UserStats.CreaturesDefeated.ContainsKey(creature.Key)) //test if the creature already exists in the enemies killed data structure.

                UserStats.CreaturesDefeated[creature.Key] += 1;    //if so, add 1 to it.

            else
                UserStats.CreaturesDefeated.Add(creature.Key, 1);  //if not, add it to the list.

            UserStats.TotalCreaturesDefeated++; //regardless of whether it exists in the list or not, iterate the total amount of creatures defeated.
        }

        public void SetUserIcon(ItemBadge badge)
        {
            // The icon is what GetBadge returns for the key, not the object passed in; only
            // badge.Key is read from the argument.
            UserIcon = GameFileAccess.GetBadge(TelleraGame, badge.Key);
        }

        public void SetUserTitle(String title)
        {
            UserTitle = title;
        }

        /// <summary>
        /// A title already in the list, compared by exact string equality, is ignored, so the list
        /// holds no duplicates.
        /// </summary>
        public void AddTitle(String newTitle)
        {
            foreach (String title in UserTitles)
            {
                if (title == newTitle)
                    return;
            }

            UserTitles.Add(newTitle);
        }

        public void UnlockBadge(ItemBadge badge)
        {
            UnlockBadge(badge.Key);
        }

        /// <summary>
        /// A newly unlocked badge starts inactive. Unlocking an already unlocked key leaves its
        /// active state unchanged.
        /// </summary>
        public void UnlockBadge(String badgeKey)
        {
            if (!IsBadgeUnlocked(badgeKey))
                UnlockedBadges.Add(badgeKey, false);
        }

        /// <summary>
        /// Flips the stored active flag and returns true. If the key was never unlocked, it returns
        /// false and changes nothing.
        /// </summary>
        private Boolean ToggleBadgeStatus(String badgeKey)
        {
            if (!IsBadgeUnlocked(badgeKey))
                return false;

            UnlockedBadges[badgeKey] = !UnlockedBadges[badgeKey];

            return true;
        }

        /// <summary>
        /// The badge is looked up so the overload below can call its activate or deactivate method.
        /// </summary>
        public void ToggleBadge(String badgeKey) //must lookup badge
        {
            ItemBadge badge = GameFileAccess.GetBadge(TelleraGame, badgeKey);

            ToggleBadge(badge);
        }

        /// <summary>
        /// The flag is flipped first, so the branch below reads the new state: an inactive badge
        /// becomes active and gets ActivateBadge. A badge that is not unlocked is left untouched.
        /// </summary>
        public void ToggleBadge(ItemBadge badge)
        {
            if (!ToggleBadgeStatus(badge.Key))
                return;

            //if true, activate badge. if false, deactivate badge.
            if (UnlockedBadges[badge.Key])
                badge.ActivateBadge();
            else
                badge.DeactivateBadge();
        }

        /// <summary>
        /// A key that is unlocked but inactive still counts as unlocked here.
        /// </summary>
        public Boolean IsBadgeUnlocked(String badgeKey)
        {
            foreach (var nextBadge in UnlockedBadges)
            {
                if (badgeKey == nextBadge.Key)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the key is unlocked and its flag is true; a key never unlocked gives
        /// false.
        /// </summary>
        public Boolean IsBadgeActivated(String badgeKey)
        {
            foreach (var nextBadge in UnlockedBadges)
            {
                if (badgeKey == nextBadge.Key && nextBadge.Value)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns either a bag-full notification, leaving the inventory untouched, or an alert box
        /// for the loot after adding it. The loot's click sound, when set, replaces the box sound.
        /// </summary>
        public UiBox ResultOfGivingLoot(TelleraMainGame game, Item loot)
        {
            if (!EnoughSpaceInInventory(loot))
                return NotificationManager.GenerateBagFullNotification(game);

            AddItemToInventory(loot);

            AlertBox box = new AlertBox(game, loot);

            box.ShowBackgroundShine(GameColours.LightPurple);

            if (loot.ClickSound != null)
                box.BoxSound = loot.ClickSound;

            return box;
        }

        /// <summary>
        /// A full bag fails at once and an empty one passes. Otherwise the add is rehearsed on a
        /// new list of ShallowCopy results, and the real ItemInventory list is never passed to it.
        /// </summary>
        public override Boolean EnoughSpaceInInventory(Item item, int ammount)
        {
            if (IsInventoryFull)
                return false;

            if (IsInventoryEmpty)
                return true;

            //check if there's enough space for the item
            List<Item> tempInventory = new List<Item>();

            foreach (Item nextItem in ItemInventory)
            {
                tempInventory.Add(nextItem.ShallowCopy());
            }

            return AddItemToInventory(tempInventory, item, ammount);   //boolean, true if success, false if no
        }

        /// <summary>
        /// Returns false as soon as a unit does not fit, and true after all units are placed. An
        /// ammount of 0 or less adds nothing and returns true.
        /// </summary>
        internal override Boolean AddItemToInventory(List<Item> inventory, Item item, int ammount)
        {
            // Take a stack at Amount 9 with MaxItemStack 10 and an ammount of 3. Unit one tops
            // that stack to 10, unit two opens a new stack at 1, and unit three raises the new
            // stack to 2.
            for (int i = 1; i <= ammount; i++)
            {
                // Each unit works on its own ShallowCopy result, and that copy is what
                // MakeNewItemStack stamps with Amount 1 and stores.
                Item itemToAdd = item.ShallowCopy();

                // Checked before each unit, so it can fail partway through a multi-unit add and
                // leave earlier units in the list. A full bag still takes a unit that tops up a
                // stack of the same item.
                if (inventory.Count >= MaxInventorySpace && !inventory.Any(stack => stack.Key == itemToAdd.Key && stack.Amount < stack.MaxItemStack))
                {
                    return false;
                }

                if (IsItemInInventory(inventory, itemToAdd))
                {
                    //if stackable add by one at a time
                    bool newStack = true;

                    // The first stack of this key in list order that is below its MaxItemStack is
                    // topped up. Only when every such stack is full is a new one made.
                    foreach (var nextItem in inventory)
                    {
                        if (itemToAdd.Key == nextItem.Key)
                        {
                            if (nextItem.Amount < nextItem.MaxItemStack)
                            {
                                nextItem.Amount += 1;
                                newStack = false;
                                break;
                            }
                        }
                    }

                    if (newStack)
                    {
                        MakeNewItemStack(inventory, itemToAdd);
                    }
                }
                else
                {
                    MakeNewItemStack(inventory, itemToAdd);
                }
            }

            return true;
        }

        /// <summary>
        /// Amount is reset to 1 whatever the copy carried, since each call adds exactly one unit.
        /// </summary>
        private static void MakeNewItemStack(List<Item> inventory, Item item)
        {
            item.Amount = 1;
            inventory.Add(item);
        }

        /// <summary>
        /// The add's result is not checked, so the food and save steps below run either way;
        /// callers wanting a space check use EnoughSpaceInInventory first.
        /// </summary>
        public override void AddItemToInventory(Item item, int ammount)
        {
            AddItemToInventory(ItemInventory, item, ammount);

            // A food item becomes the feed button's item only when none is set yet, so the first
            // food added keeps that role.
            if (item.ItemType == Item.ItemTypes.Food)
            {
                //make sure the feed button only shows when there's food in bag
                if (DataManager.FeedButtonItem == null)
                    DataManager.FeedButtonItem = item;
            }

            // When TelleraGame.Data is null, saving is skipped and the change stays in memory
            // only.
            if (TelleraGame.Data != null)
                DataManager.SaveUser();
        }

        /// <summary>
        /// The removal itself is left to the base class; this override only adds the save.
        /// </summary>
        public override void RemoveItemFromInventory(Item item, int amount)
        {
            //call the base function
            base.RemoveItemFromInventory(item, amount);

            if (TelleraGame.Data != null)
                DataManager.SaveUser();

        }

        /// <summary>
        /// Removes exactly one unit of the item looked up by key.
        /// </summary>
        public void RemoveItemFromInventory(String key)
        {
            Item item = GameFileAccess.GetItem(TelleraGame, key);

            // Call the overload function
            RemoveItemFromInventory(item, 1);

        }
    }

    /// <summary>
    /// All storage is in static fields, so every UserStats value reads and writes one shared set of
    /// statistics.
    /// </summary>
    public struct UserStats
    {
        //calculators
        public static Dictionary<string, int> UserStatsDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Timers by key. As with the counters, a key is created the first time it is set.
        /// </summary>
        public static Dictionary<string, DateTime> UserTimerDictionary = new Dictionary<string, DateTime>(); 

        //statistics
        private const string TonicsUsedKey = "tonicsUsed";
        private const string EggsHatchedKey = "eggsHatched";
        private const string TimesAdventuredKey = "timesAdventured";
        private const string TotalGoldFoundKey = "totalGoldFound";
        private const string TotalCreaturesDefeatedKey = "totalCreaturesDefeated";
        private const string PhysicalAttacksUsedKey = "physicalAttacksUsed";
        private const string MagicalAttacksUsedKey = "magicalAttacksUsed";
        private const string BuffsUsedKey = "buffsUsed";
        private const string TimesCreatureFedKey = "timesCreatureFed";
        private const string TimesCreaturePetKey = "timesCreaturePet";
        private const string TimeFedBelowMinKey = "timeFedAboveMin";
        private const string TimeHygineBelowMinKey = "timeHygineAboveMin";


        //profile statistics
        public static Dictionary<String, int> CreaturesDefeated = new Dictionary<string, int>(); //List of all the creatures we've killed. key stored with an int which represents # of times defeated.

        public static List<long> LocationsFound = new List<long>();

        /// <summary>
        /// Overwrites an existing counter or adds the key, so setting never fails on a key that is
        /// already present.
        /// </summary>
        public static void SetUserStatValue(String key, Int32 value)
        {
            if (UserStatsDictionary.ContainsKey(key))
                UserStatsDictionary[key] = value;
            else
                UserStatsDictionary.Add(key, value);
        }

        public static Int32 GetUserStatValue(String key)
        {
            // An unset counter reads as 0, so TonicsUsed++ on a fresh dictionary stores 1.
            return UserStatsDictionary.ContainsKey(key) ? UserStatsDictionary[key] : 0;
        }

        public static void SetUserTimerValue(String key, DateTime value)
        {
            if (UserTimerDictionary.ContainsKey(key))
                UserTimerDictionary[key] = value;
            else
                UserTimerDictionary.Add(key, value);
        }

        public static DateTime GetUserTimerValue(String key)
        {
            // An unset timer reads as the current time, and that value is not stored, so each read
            // before the first set returns a fresh time.
            return UserTimerDictionary.ContainsKey(key) ? UserTimerDictionary[key] : TimeCalculator.GetTimeNow();
        }

        public static int TonicsUsed
        {
            get { return GetUserStatValue(TonicsUsedKey); }
            set { SetUserStatValue(TonicsUsedKey, value); }
        }

        public static int EggsHatched
        {
            get { return GetUserStatValue(EggsHatchedKey); }
            set { SetUserStatValue(EggsHatchedKey, value); }
        }

        public static int TotalTimesAdventured
        {
            get { return GetUserStatValue(TimesAdventuredKey); }
            set { SetUserStatValue(TimesAdventuredKey, value); }
        }

        /// <summary>
        /// Unlike the others, this is an instance property and needs a UserStats value, but it uses
        /// the same static dictionary.
        /// </summary>
        public int TotalGoldFound
        {
            get { return GetUserStatValue(TotalGoldFoundKey); }
            set { SetUserStatValue(TotalGoldFoundKey, value); }
        }

        public static int TotalCreaturesDefeated
        {
            get { return GetUserStatValue(TotalCreaturesDefeatedKey); }
            set { SetUserStatValue(TotalCreaturesDefeatedKey, value); }
        }

        public static int PhysicalAttacksUsed
        {
            get { return GetUserStatValue(PhysicalAttacksUsedKey); }
            set { SetUserStatValue(PhysicalAttacksUsedKey, value); }
        }

        public static int MagicalAttacksUsed
        {
            get { return GetUserStatValue(MagicalAttacksUsedKey); }
            set { SetUserStatValue(MagicalAttacksUsedKey, value); }
        }

        public static int BuffsUsed
        {
            get { return GetUserStatValue(BuffsUsedKey); }
            set { SetUserStatValue(BuffsUsedKey, value); }
        }

        public static int TimesCreatureFed
        {
            get { return GetUserStatValue(TimesCreatureFedKey); }
            set { SetUserStatValue(TimesCreatureFedKey, value); }
        }

        public static int TimesCreaturePet
        {
            get { return GetUserStatValue(TimesCreaturePetKey); }
            set { SetUserStatValue(TimesCreaturePetKey, value); }
        }

        public static DateTime TimeFedBelowMin
        {
            get { return GetUserTimerValue(TimeFedBelowMinKey); }
            set { SetUserTimerValue(TimeFedBelowMinKey, value); }
        }

        public static DateTime TimeHygineBelowMin
        {
            get { return GetUserTimerValue(TimeHygineBelowMinKey); }
            set { SetUserTimerValue(TimeHygineBelowMinKey, value); }
        }

        /// <summary>
        /// Adding a seed twice has no effect, so LocationsFound.Count is the number of distinct
        /// seeds found.
        /// </summary>
        public static void AddToTotalLocationsFound(long seed)
        {
            if (LocationsFound.Contains(seed))
                return;

            LocationsFound.Add(seed);
        }

        public static bool LocationAlreadyFound(long seed)
        {
            return LocationsFound.Contains(seed);
        }
    }

}
