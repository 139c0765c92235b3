/*
 * Queues pop-up boxes in six per-category first-in, first-out lists held in static fields, so any
 * code can enqueue a box and a consumer can drain the lists later. AddNotification stamps each box
 * with the menu layer depth and appends it to the list that GetListType picks.
 * NotifcationsToDeploy and DeployNotification let the consumer poll a category and take its oldest
 * box, and ClearNotifications drops a whole category. The Show methods build a specific alert and
 * enqueue it, mostly into the Game queue. The Generate methods only build and return a box, so
 * queuing and layer depth are left to the caller. All of this state is static and shared by every
 * caller.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;

#endregion

namespace Tellera.TelleraCore.TelleraManagers
{
    public class NotificationManager
    {
        #region PopUp Types

        /// <summary>
        /// Each value selects one queue in GetListType; Game is also the queue that the
        /// one-argument AddNotification uses.
        /// </summary>
        public enum NotifcationTypes
        {
            Game,
            BagItem,
            Creature,
            Adventure,
            User,
            Library
        };

        #endregion

        #region Fields

        /// <summary>
        /// One queue per NotifcationTypes value; the references are readonly, so ClearNotifications
        /// empties these lists in place rather than replacing them.
        /// </summary>
        private static readonly List<UiBox> NotificationListAdventure = new List<UiBox>();
        private static readonly List<UiBox> NotificationListBag = new List<UiBox>();
        private static readonly List<UiBox> NotificationListGame = new List<UiBox>();
        private static readonly List<UiBox> NotificationListUser = new List<UiBox>();
        private static readonly List<UiBox> NotificationListLibrary = new List<UiBox>();
        private static readonly List<UiBox> NotificationListCreature = new List<UiBox>();

        #endregion

        #region Getters

        /// <summary>
        /// Maps a category to its shared list. Any value outside the six named ones gets a fresh
        /// empty list, so a box added under it is lost and polling it always reports nothing.
        /// </summary>
        private static List<UiBox> GetListType(NotifcationTypes type)
        {
            switch (type)
            {
                case NotifcationTypes.Adventure:
                    return NotificationListAdventure;
                case NotifcationTypes.BagItem:
                    return NotificationListBag;
                case NotifcationTypes.Game:
                    return NotificationListGame;
                case NotifcationTypes.Creature:
                    return NotificationListCreature;
                case NotifcationTypes.User:
                    return NotificationListUser;
                case NotifcationTypes.Library:
                    return NotificationListLibrary;
                default:
                    return new List<UiBox>();
            }
        }


        /// <summary>
        ///     Confirms if a notification exists
        /// </summary>
        public static bool NotifcationsToDeploy(NotifcationTypes type)
        {
            // True when the category's queue holds at least one box; a consumer should check this
            // first or handle the null that DeployNotification returns for an empty queue.
            return GetListType(type).Any();
        }

        /// <summary>
        ///     Adds a notification to the general list
        /// </summary>
        public static void AddNotification(UiBox notification)
        {
            // Convenience overload that always targets the Game queue.
            AddNotification(NotifcationTypes.Game, notification);
        }

        /// <summary>
        ///     Adds a notification to a specified list
        /// </summary>
        public static void AddNotification(NotifcationTypes type, UiBox uiBox)
        {
            // A null box is ignored rather than queued, so the queues never hold null and a null
            // from DeployNotification only means the queue was empty.
            if (uiBox == null)
                return;
            // Every queued box is put on the menu layer here, overwriting whatever depth it was
            // built with; boxes from the Generate methods get this only if they later pass through
            // AddNotification.
            uiBox.LayerDepth = GameLayers.UiBoxMenuDepth;
            GetListType(type).Add(uiBox);
        }

        /// <summary>
        ///     Deploys a notification from a specified list
        /// </summary>
        public static UiBox DeployNotification(NotifcationTypes type)
        {
            List<UiBox> notificationList = GetListType(type);
            if (!notificationList.Any())
                return null;
            // Index 0 is the oldest since Add appends.
            UiBox uiBox = notificationList[0];
            // Removing from the front keeps first-in, first-out order, and each box is handed out
            // only once.
            notificationList.RemoveAt(0);
            return uiBox;
        }

        public static void ClearNotifications(NotifcationTypes type)
        {
            // Queued boxes are discarded without being shown.
            GetListType(type).Clear();
        }

        #endregion

        #region Specific Notifications

        public static void ShowHello(TelleraMainGame game)
        {
            var image = game.Textures["AlertBoxLogo"];

            // The greeting is a plain UiBox showing the logo texture; it cancels the explode
            // effect, fades in and pulses.
            var hello = new UiBox(game, image);
            hello.CancelExplode();
            hello.FadeInObject();
            hello.Pulse = true;
            AddNotification(NotifcationTypes.Game, hello);
        }

        public static void ShowNameNotification(TelleraMainGame game, CreatureObject creature)
        {
            var notification = new AlertBoxName(game, "Name your Tellera?", "Adopted!")
            {
                BoxSound = game.SoundEffects["UnlockedAbilitySound"]
            };
            // The icon is chosen by the fixed "egg" key.
            notification.ShowCreatureIcon("egg");
            notification.ShowBackgroundShine();
            notification.ShowBothConfirmDismissButtons();
            AddNotification(NotifcationTypes.Game, notification);
        }

        public static void ShowVirusNotification(TelleraMainGame game, CreatureObject creature, Item ability)
        {
            string creatureName = creature.Name;
            string learnMessage = string.Format("learns {0}", ability.Name);
            var headingList = new List<string> {"New Ability!"};
            // The heading is picked by a random index drawn against headingList.Count, so any
            // strings added to the list become alternative headings.
            int randomNumber = RandomNumberCalculator.RandomNext(headingList.Count);
            string headingText = headingList[randomNumber];
            // The ability item is handed to the box, and learnMessage becomes the sub-description
            // under the creature's name; for an ability named Bite it reads "learns Bite".
            var unlockedAbility = new AlertBox(game, creatureName, headingText, ability)
            {
                BoxSound = game.SoundEffects["UnlockedAbilitySound"],
                SubDescription = learnMessage
            };
            unlockedAbility.ShowBackgroundShine();
            AddNotification(NotifcationTypes.Game, unlockedAbility);
        }

        public static void ShowShopRefreshNotification(TelleraMainGame game)
        {
            var shopAlert = new AlertBox(game, "New Items!", "Shop Refreshed");
            AddNotification(NotifcationTypes.Game, shopAlert);
        }

        public static void ShowPinNotification(string pin)
        {
            // This overload has no game parameter, so it takes the game from
            // TelleraMainGame.Invoke, looks up the badge by pin and defers to the two-argument
            // overload.
            TelleraMainGame game = TelleraMainGame.Invoke;
            ItemBadge badge = GameFileAccess.GetBadge(game, pin);
            ShowPinNotification(game, badge);
        }


        public static void ShowCreatureIssueNotification(TelleraMainGame game, string title, string description,
            NavigationManager.NavigationLocations navigationLocation)
        {
            var notification = new AlertBoxNavigation(game, description, title, navigationLocation);
            // The icon comes from DataManager.Creature, the stored current creature, and the
            // one-argument AddNotification sends the box to the Game queue.
            notification.ShowCreatureIcon(DataManager.Creature);
            notification.ShowBothConfirmDismissButtons();
            AddNotification(notification);
        }

        public static void ShowNetworkIssueNotification(TelleraMainGame game, string title, string description,
            NavigationManager.NavigationLocations navigationLocation)
        {
            var notification = new AlertBoxNavigation(game, description, title, navigationLocation);
            // Differs from the creature-issue box only in showing the Globe texture instead of a
            // creature icon.
            notification.ShowItemDecorator(game.Textures["Globe"]);
            notification.ShowBothConfirmDismissButtons();
            AddNotification(notification);
        }

        public static void ShowPinNotification(TelleraMainGame game, ItemBadge badge)
        {
            // The badge passed in supplies the message text, while the item shown in the box is
            // the copy looked up again by its Key from the game files.
            ItemBadge gameBadge = GameFileAccess.GetBadge(game, badge.Key);
            string subMessage = "";
            string message = badge.Name;
            var alert = new AlertBox(game, message, "Badge Unlocked!", subMessage, gameBadge)
            {
                DescriptionScaleAlteration = 0.9f,
                BoxSound = game.SoundEffects["UnlockedSound"]
            };
            alert.ShowBackgroundShine();
            AddNotification(NotifcationTypes.Game, alert);
        }

        public static void ShowDeathNotification(TelleraMainGame game, CreatureObject creature)
        {
            // A plain alert with no navigation; ShowDeathNotificationWithPrompt below is the
            // variant that points to the bag.
            var alert = new AlertBox(game, "Your Tellera is dead", "Murdered!")
            {
                SubDescription = "Blood is on your hands"
            };
            alert.ShowCreatureIcon(creature);
            AddNotification(NotifcationTypes.Game, alert);
        }

        public static void ShowDeathNotificationWithPrompt(TelleraMainGame game, CreatureObject creature)
        {
            // Built with ModeBag as its navigation target, which matches the hatch-an-egg prompt
            // in its sub-description.
            var notification = new AlertBoxNavigation(game, "Your Tellera is dead", "Murdered",
                NavigationManager.NavigationLocations.ModeBag);
            notification.ShowCreatureIcon(creature);
            notification.SubDescription = "Hatch an egg in your bag?";
            notification.ShowBothConfirmDismissButtons();
            AddNotification(NotifcationTypes.Game, notification);
        }

        public static void ShowRecipeNotification(TelleraMainGame game, Item outputItem)
        {
            var alert = new AlertBoxSingle(game, "Recipe Unlocked!")
            {
                BoxSound = game.SoundEffects["UnlockedAbilitySound"],
                DescriptionScaleAlteration = 0.8f
            };
            alert.ShowPlainDecorator(outputItem);
            alert.ShowBackgroundShine(GameColours.LightPurple);
            // Unlike the other Show methods, this goes to the BagItem queue, so it appears only
            // when that queue is drained.
            AddNotification(NotifcationTypes.BagItem, alert);
        }

        public static UiBox GenerateLevelUpNotification(TelleraMainGame game, CreatureObject creature)
        {
            // The box is returned, not queued: the caller decides when to show it, and its layer
            // depth stays as built.
            var levelUpAlert = new AlertBoxSingle(game, "Level Up!");
            levelUpAlert.ShowBackgroundShine();
            levelUpAlert.ShowCreatureIcon(creature);
            return levelUpAlert;
        }

        public static UiBox GenerateEvolveEggNotification(TelleraMainGame game)
        {
            // Uses the forcing navigation box aimed at ModeCreatureEvolve; the egg and foetus
            // versions differ only in the icon key.
            var notificationEvolve = new AlertBoxNavigationForce(game, "Something is happening!", "What?",
                NavigationManager.NavigationLocations.ModeCreatureEvolve);
            notificationEvolve.ShowCreatureIcon("egg");
            return notificationEvolve;
        }

        public static UiBox GenerateEvolveFoetusNotification(TelleraMainGame game)
        {
            var notificationEvolve = new AlertBoxNavigationForce(game, "Something is happening!", "What?",
                NavigationManager.NavigationLocations.ModeCreatureEvolve);
            notificationEvolve.ShowCreatureIcon("foetus");
            return notificationEvolve;
        }

        public static UiBox GenerateBagFullNotification(TelleraMainGame game)
        {
            var notificationFullBag = new AlertBoxSingle(game, "Bag Full!");
            // The bag-full and not-enough-gold boxes differ only in their decorator texture and
            // the gold box's 0.8 text scale.
            notificationFullBag.ShowPlainDecorator(game.Textures["BagButton"]);
            return notificationFullBag;
        }

        public static UiBox GenerateNotEnoughGoldNotification(TelleraMainGame game)
        {
            var goldNotification = new AlertBoxSingle(game, "Not Enough Gold!")
            {
                DescriptionScaleAlteration = 0.8f
            };
            goldNotification.ShowPlainDecorator(game.Textures["CoinButton"]);
            return goldNotification;
        }

        #endregion
    }
}
