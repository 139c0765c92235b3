/*
 * Shows a speech bubble above a creature with a button icon for a low stat, a desire or a mystery
 * gift; tapping the button opens an alert describing it or opens the gift. Each Update first
 * checks whether the creature died or the need was met. If so, it queues the bubble for dismissal
 * once, guarded by SetToDismiss. Buttons reach the screen, and bubbles leave it, through two
 * static queues shared by every bubble: each constructor enqueues its button in Notifications, and
 * dismissal enqueues the button and then the bubble in DismissNotifications. CheckNotifications
 * and DismissDelay each release one queued object per 300 ms of elapsed time.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Emotions
{
    internal class CreatureSpeechBubble : AnimatedSpriteObject
    {
        #region Fields

        private readonly TelleraMainGame _telleraGame;
        /// <summary>
        /// Static, so it is shared by all bubbles and holds the creature passed to the most
        /// recently constructed one.
        /// </summary>
        private static CreatureObject _creature;
        private readonly ButtonObject _activityButton;
        private readonly CreatureStat _attachedStat;
        private readonly CreatureDesire _attachedDesire;
        public const string SpeechBubbleConst = "SpeechBubble";
        /// <summary>
        /// The sheet holds three 400 by 243 frames stacked in one column.
        /// </summary>
        private const int FrameSizeX = 400;
        public const int FrameSizeY = 243;
        private const int FrameNumberX = 1;
        private const int FrameNumberY = 3;

        /// <summary>
        /// Milliseconds gathered towards the next queue release; CheckNotifications and
        /// DismissDelay both add to it and reset it, and DismissSpeechBubble zeroes it.
        /// </summary>
        private int _timeInterval;
        /// <summary>
        /// When only one queue is waiting, at about 16 ms per update a release happens on the 19th
        /// update, since 304 is the first total above 300.
        /// </summary>
        private const short IntervalBetweenNotifications = 300;

        private readonly ActivityType _currentActivityType;

        /// <summary>
        /// Buttons waiting to be added to the game's objects, oldest first.
        /// </summary>
        private static readonly List<SpriteObject> Notifications = new List<SpriteObject>();
        /// <summary>
        /// Objects waiting to be destroyed, oldest first. A dismissed bubble's button goes in
        /// before the bubble itself, so the icon disappears one interval before the bubble.
        /// </summary>
        private static readonly List<SpriteObject> DismissNotifications = new List<SpriteObject>();
        public bool SetToDismiss;

        public enum ActivityType
        {
            Desire,
            MysteryGift,
            Stat
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Every public constructor ends here with a freshly generated button. The button is placed
        /// at the bubble's position, layered just past the bubble and queued rather than shown at
        /// once.
        /// </summary>
        private CreatureSpeechBubble(TelleraMainGame game, Vector2 position, CreatureObject creature, ActivityType type, ButtonObject activityButton)
            : base(game, position, game.Textures[SpeechBubbleConst],new Point(FrameSizeX, FrameSizeY), new Point(FrameNumberX, FrameNumberY))
        {
            _telleraGame = game;
            _creature = creature;
            // The bubble sits 0.02 below the creature's depth and its button 0.01 below that,
            // which fixes their order relative to the creature.
            LayerDepth = creature.LayerDepth - 0.02f;
            _currentActivityType = type;
            SetToDismiss = false;
            _timeInterval = 0;

            activityButton.LayerDepth = LayerDepth - 0.01f;
            activityButton.SetPosition(position);
            activityButton.ExplodeObject();
            _activityButton = activityButton;
            Notifications.Add(_activityButton);
        }

        /// <summary>
        /// Used for MysteryGift bubbles and for any type with no attached stat or desire. A Stat or
        /// Desire type built this way shows no alert when tapped, because the Show methods return
        /// on a null attachment.
        /// </summary>
        public CreatureSpeechBubble(TelleraMainGame game, Vector2 position, CreatureObject creature,ActivityType type)
            : this(game, position, creature, type, GenerateActivityIcon(game, type))
        {
        }

        /// <summary>
        /// The type argument, not the attached object, decides which resolution check and alert
        /// apply, so a stat bubble needs ActivityType.Stat.
        /// </summary>
        public CreatureSpeechBubble(TelleraMainGame game, Vector2 position, CreatureObject creature, ActivityType type, CreatureStat stat)
            : this(game, position, creature, type, GenerateActivityButtonStat(game, creature, stat))
        {
            _attachedStat = stat;
        }

        public CreatureSpeechBubble(TelleraMainGame game, Vector2 position, CreatureObject creature, ActivityType type, CreatureDesire desire)
            : this(game, position, creature, type, GenerateActivityButtonDesire(game, desire))
        {
            _attachedDesire = desire;
        }

        /// <summary>
        /// Gives the Gift texture for MysteryGift and the Skull texture for every other type.
        /// </summary>
        private static ButtonObject GenerateActivityIcon(TelleraMainGame game, ActivityType type)
        {
            var icon = new ButtonObject(game, Vector2.Zero, game.Textures["Skull"]);
            if (type == ActivityType.MysteryGift) return new ButtonObject(game, Vector2.Zero, game.Textures["Gift"]);
            return icon;
        }

        /// <summary>
        /// Only Food desires get a distinct icon, the Fed texture with ExclamationPoint as its
        /// SpriteIcon; Cure and any other type fall back to Skull.
        /// </summary>
        private static ButtonObject GenerateActivityButtonDesire(TelleraMainGame game, CreatureDesire desire)
        {
            var icon = new ButtonObject(game, Vector2.Zero, game.Textures["Skull"]);
            var exclamationPoint = game.Textures["ExclamationPoint"];
            switch (desire.DesireType)
            {
                case CreatureDesire.TypeOfDesire.Food:
                    return new ButtonObject(game, Vector2.Zero, game.Textures["Fed"])
                    {
                        SpriteIcon = exclamationPoint
                    };
            }
            return icon;
        }


        private static ButtonObject GenerateActivityButtonStat(TelleraMainGame game, CreatureObject creature, CreatureStat stat)
        {
            var icon = new ButtonObject(game, Vector2.Zero, game.Textures["Skull"]);
            switch (stat.StatType)
            {
                case CreatureStat.StatTypes.Attention:
                    return new ButtonObject(game, Vector2.Zero, game.Textures["Heart"]);
                case CreatureStat.StatTypes.Fed:
                    return new ButtonObject(game, Vector2.Zero, game.Textures["Fed"]);
                case CreatureStat.StatTypes.Happiness:
                    return new ButtonObject(game, Vector2.Zero, game.Textures["Happy"]);
                case CreatureStat.StatTypes.Hp:
                    return new ButtonObject(game, Vector2.Zero, game.Textures["Skull"]);
                case CreatureStat.StatTypes.Hygine:
                    return new ButtonObject(game, Vector2.Zero, game.Textures["Poop"]);
                case CreatureStat.StatTypes.Sickness:
                    return GetSicknessButton(game, creature);       
            }
            return icon;
        }

        /// <summary>
        /// The texture comes from DesireManager.SelectSicknessIcon for this creature rather than
        /// from a fixed key.
        /// </summary>
        private static ButtonObject GetSicknessButton(TelleraMainGame game, CreatureObject creature)
        {
            var symptomTexture = DesireManager.SelectSicknessIcon(game, creature);

            return new ButtonObject(game, Vector2.Zero, symptomTexture);
            }


        /// <summary>
        /// Returns null when the stat is not a SicknessStat, and an empty string for a severity
        /// other than the three listed.
        /// </summary>
        private static string GetSicknessDescription(CreatureStat stat)
        {
            var sicknessStat = stat as SicknessStat;
            if (sicknessStat == null) return null;

            switch (sicknessStat.GetSeverity())
            {
                case SicknessStat.SicknessSeverity.Severe:
                    return "Filled with disease";
                case SicknessStat.SicknessSeverity.Medium:
                    return "So very ill";
                case SicknessStat.SicknessSeverity.Mild:
                    return "Slightly unwell";
            }

            return "";
        }

        /// <summary>
        /// Supplies the alert text for a stat bubble; a Sickness stat gets text by severity, and an
        /// unlisted stat type gets an empty string.
        /// </summary>
        private static string GenerateStatResolutionDescription(CreatureStat stat)
        {
            switch (stat.StatType)
            {
                case CreatureStat.StatTypes.Attention:
                    return "So very, very lonely";
                case CreatureStat.StatTypes.Fed:
                    return "In need of noms!";
                case CreatureStat.StatTypes.Happiness:
                    return "Endless sorrow";
                case CreatureStat.StatTypes.Hp:
                    return "Your tellera is injured!";
                case CreatureStat.StatTypes.Hygine:
                    return "Covered in filth!";
                case CreatureStat.StatTypes.Sickness:
                    return GetSicknessDescription(stat);
            }
            return "";
        }

        #endregion

        #region Class functions

        /// <summary>
        /// Runs every update; nothing happens until the button reports ActionComplete, and then the
        /// bubble's type picks which reaction runs.
        /// </summary>
        private void CheckActivityButton(TelleraMainGame game)
        {
            if(!_activityButton.ActionComplete) return;
            switch (_currentActivityType)
            {
                case ActivityType.MysteryGift:
                    ShowCreatureMysteryGift(game);
                    break;
                case ActivityType.Desire:
                    ShowDesireDescription(game);
                    break;
                case ActivityType.Stat:
                    ShowStatDescription(game);
                    break;
            }
        }

        private void ShowDesireDescription(TelleraMainGame game)
        {
            if (_attachedDesire == null) return;
            var iconTexture = _attachedDesire.GetTexture(game);
            var title = _attachedDesire.GetTitle();
            var description = _attachedDesire.GetDescription();

            var alert = new AlertBox(game, description, title, iconTexture);
            NotificationManager.AddNotification(alert);
        }

        /// <summary>
        /// The alert reuses the button's own texture as its icon and the stat's Name as its title,
        /// and is layered 0.01 below the bubble.
        /// </summary>
        private void ShowStatDescription(TelleraMainGame game)
        {
            if (_attachedStat == null) return;
            var iconTexture = _activityButton.SpriteTexture;
            var description = GenerateStatResolutionDescription(_attachedStat);
            var title = _attachedStat.Name;
            var alert = new AlertBox(game, description, title, iconTexture) { LayerDepth = LayerDepth - 0.01f };
            NotificationManager.AddNotification(alert);
        }

        private void ShowCreatureMysteryGift(TelleraMainGame game)
        {
            // A gift is dismissed as soon as it is opened, because CheckIfActivityIsResolved never
            // resolves the MysteryGift type; a tap while it is going opens nothing more.
            if (SetToDismiss) return;
            DismissSpeechBubble();
            _creature.HasGift = false;
            var gift = LootGenerator.GenerateLoot(game);
            NotificationManager.AddNotification(DataManager.User.ResultOfGivingLoot(game,gift));
        }

        /// <summary>
        /// Releases at most one queued button per call, and only once the shared interval has
        /// passed; with an empty queue this method does not advance the timer.
        /// </summary>
        private void CheckNotifications(GameTime gameTime)
        {
            if (!Notifications.Any()) return;
            _timeInterval += gameTime.ElapsedGameTime.Milliseconds;
            if (_timeInterval <= IntervalBetweenNotifications) return;
            CurrentGame.GameObjects.Add(Notifications.ElementAt(0));
            Notifications.Remove(Notifications.ElementAt(0));
            _timeInterval = 0;
        }

        /// <summary>
        /// Destroys the oldest queued object once the interval passes. The queue is static, so
        /// whichever bubble updates may destroy objects queued by another.
        /// </summary>
        private void DismissDelay(GameTime gameTime)
        {
            if (!DismissNotifications.Any()) return;
            _timeInterval += gameTime.ElapsedGameTime.Milliseconds;
            if (_timeInterval <= IntervalBetweenNotifications) return;
            DismissNotifications.ElementAt(0).DestroyObject();
            DismissNotifications.Remove(DismissNotifications.ElementAt(0));
            _timeInterval = 0;
        }

        /// <summary>
        /// A dead creature dismisses the bubble whatever its type; the SetToDismiss check keeps it
        /// from being queued twice.
        /// </summary>
        private void CheckIfCreatureIsDead()
        {
            if (!_creature.IsDead) return;
            if (SetToDismiss) return;

            DismissSpeechBubble();
        }

        /// <summary>
        /// Returns early once dismissal is queued, so the button and bubble enter
        /// DismissNotifications only once. MysteryGift has no case here and stays until it is
        /// opened or the creature dies.
        /// </summary>
        private void CheckIfActivityIsResolved()
        {
            if (SetToDismiss) return;

            var resolved = false;
            switch (_currentActivityType)
            {
                case ActivityType.Desire:
                    resolved = CheckIfDesireIsResolved();
                    break;
                case ActivityType.Stat:
                    resolved = CheckIfStatIsResolved(_attachedStat,_creature);
                    break;
            }

            if(resolved)
            DismissSpeechBubble();
        }

        /// <summary>
        /// Reads DesireManager's shared flag, not the attached desire, so every desire bubble
        /// resolves as soon as no desire is pending.
        /// </summary>
        private static bool CheckIfDesireIsResolved()
        {
            return !DesireManager.HasDesire;
        }

        /// <summary>
        /// Hp resolves when the creature is no longer injured, and Sickness resolves when its
        /// severity has changed, rather than by value.
        /// </summary>
        private static bool CheckIfStatIsResolved(CreatureStat stat, CreatureObject creature)
        {
            switch (stat.StatType)
            {
                case CreatureStat.StatTypes.Hp:
                    return !creature.IsInjured;
                case CreatureStat.StatTypes.Sickness:
                    return CheckIfSicknessSeverityChanged(stat);
                default:
                    // Other stats count as resolved once their value is no longer below the level
                    // that raised the bubble.
                    return stat.GetValue() >= HandlerCreatureEmotions.WarningLevel;
                    
            }
        }

        private static bool CheckIfSicknessSeverityChanged(CreatureStat stat)
        {
            var sicknessStat = stat as SicknessStat;
            return (sicknessStat != null) && sicknessStat.SeverityChanged;
        }

        /// <summary>
        /// Queues the button before the bubble and restarts the timer, so the first removal comes
        /// one full interval after dismissal.
        /// </summary>
        private void DismissSpeechBubble()
        {
            _timeInterval = 0;
            DismissNotifications.Add(_activityButton);
            DismissNotifications.Add(this);
            SetToDismiss = true;
        }

        #endregion

        #region MonoGame Functions
        /// <summary>
        /// Dismissal checks run before the button check, so a gift bubble already being dismissed
        /// opens nothing. The queue steps run last, so objects queued in this update can be
        /// released in the same pass once the interval has passed.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            CheckIfCreatureIsDead();
            CheckIfActivityIsResolved();
            CheckActivityButton(_telleraGame);
            CheckNotifications(gameTime);
            DismissDelay(gameTime);
            base.Update(gameTime);
        }

        #endregion
    }
}
