/*
 * Queues floating text and icon sprites for one creature and releases them one at a time into the
 * game's object list, spaced by a minimum interval. The public Show methods build a sprite and
 * enqueue it through AddNotification. ShowNotifications, called with the current game time, moves
 * the oldest queued sprite into the game once the interval has passed. Hp changes, plain messages
 * and losses bounce; buffs, float text and emotion icons float instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class CreatureNotifications
    {
        /// <summary>
        /// Static, so every constructed instance overwrites it and all instances build their text
        /// with the game passed most recently.
        /// </summary>
        private static TelleraMainGame _telleraGame;
        private readonly CreatureObject _creature;

        private readonly List<SpriteObject> _creatureNotificationList = new List<SpriteObject>();

        /// <summary>
        /// Starts at zero, so with the default one-second interval the first notification waits
        /// until total game time exceeds one second.
        /// </summary>
        private TimeSpan _lastTimeNotification;

        private const string FontKey = "BelisaTelleraOutline";

        /// <summary>
        /// Set to 1000 ms by the constructor; callers may change it afterwards.
        /// </summary>
        public TimeSpan IntervalBetweenNotifications;

        public CreatureNotifications(TelleraMainGame game, CreatureObject creature)
        {
            _telleraGame = game;
            _creature = creature;
            IntervalBetweenNotifications = TimeSpan.FromMilliseconds(1000);
        }
        
        //Notifications
        public bool NotifcationsToDeploy
        {
            get
            {
                return _creatureNotificationList.Any();
            }
        }

        private SpriteObject DeployNotification()
        {
            // Index 0 is the oldest entry, giving first-in-first-out order; on an empty list this
            // throws, so ShowNotifications checks NotifcationsToDeploy first.
            var nextNotification = _creatureNotificationList[0];
            _creatureNotificationList.RemoveAt(0);
            return nextNotification;
        }

        private static TextObject ConstructStatNotificationBase(TelleraMainGame game, CreatureObject creature, string notification, Color colour, bool bounce)
        {
            // The creature's notification position and layer depth are read now, when the
            // notification is queued, not when ShowNotifications later deploys it.
            var statNotification = new TextObject(game, GameHost.Fonts[FontKey],
                creature.StatNotificationPosition, notification, TextObject.TextAlignment.Center,
                TextObject.TextAlignment.Center)
            {
                LayerDepth = creature.LayerDepth - .01f,
                ColourTarget = colour,
                BounceLeft = creature.BounceLeft
            };
            if (bounce)
            {
                statNotification.BounceSpriteObject();
            }
            else
            {
                statNotification.FloatSpriteObject();
            }
            return statNotification;
        }

        private static TextObject ConstructStatNotification(TelleraMainGame game, CreatureObject target, string notification)
        {
            return ConstructStatNotificationBase(game, target, notification, Color.White, true);
        }

        private static TextObject ConstructStatChangeNotification(TelleraMainGame game, CreatureObject target, string stat, Color colour, int ammount, bool critical)
        {
            // For any stat other than "Hp" (exact, case-sensitive match) the text is just "-" plus
            // the name, e.g. "Str" gives "-Str", and amount and critical are ignored.
            var statNotification = string.Format("-{0}", stat);
            if (stat != "Hp")
            {
                return ConstructStatNotificationBase(game, target, statNotification, colour, true);
            }
            // Hp text shows the magnitude without a sign: an amount of -12 displays as "12".
            if (ammount < 0)
            {
                ammount *= -1;
            }

            // A critical Hp change replaces the caller's colour with BattleYellow.
            if (critical)
            {
                colour = GameFramework.FrameworkContent.GameColours.BattleYellow;
            }

            statNotification = ammount.ToString();


            return ConstructStatNotificationBase(game, target, statNotification, colour, true);
        }

        private static TextObject ConstructStatNotificationFloat(TelleraMainGame game, CreatureObject target, string notification, Color statTextColour)
        {
            return ConstructStatNotificationBase(game, target, notification, statTextColour, false);
        }

        private static TextObject ConstructStatNotificationBuff(TelleraMainGame game, CreatureObject target, CreatureStat stat)
        {
            var statNotification = String.Format("+{0}", stat.Name);
            // Colour comes from the stat's type here, whereas the public CreatureStat overloads
            // look it up by name.
            var statNotificationColour = StatManager.GetStatAssociatedColour(stat.StatType);
            return ConstructStatNotificationFloat(game, target, statNotification, statNotificationColour);
        }

        private static SpriteObject ConstructNotificationIconFloat(GameHost game, CreatureObject target, Texture2D icon)
        {
            var catchIcon = new SpriteObject(game, target.StatNotificationPosition, icon) { LayerDepth = target.LayerDepth - .01f };
            catchIcon.FloatSpriteObject();
            return catchIcon;
        }


        public void AddNotification(SpriteObject notification)
        {
            _creatureNotificationList.Add(notification);
        }

        public void ShowNotifications(TelleraMainGame game, GameTime gameTime)
        {
            if (!NotifcationsToDeploy)
            {
                return;
            }
            // Waits while the elapsed time is at most the interval: with a last deploy at 2.0 s
            // and a 1 s interval, a call at exactly 3.0 s still returns, and the next call after
            // that deploys. At most one notification is released per call.
            if (_lastTimeNotification + IntervalBetweenNotifications >= gameTime.TotalGameTime)
            {
                return;
            }
            // Uses the game passed to this call, not the static field.
            game.GameObjects.Add(DeployNotification());
            _lastTimeNotification = gameTime.TotalGameTime;
        }

        /// <summary>
        /// Only drops queued entries; sprites already added to the game's objects stay.
        /// </summary>
        public void ClearNotifications()
        {
            _creatureNotificationList.Clear();
        }

        public void ShowStatChange(string stat, Color colour, int amount, bool critical)
        {
            AddNotification(ConstructStatChangeNotification(_telleraGame, _creature, stat, colour, amount, critical));
        }

        public void ShowStatChange(string stat, int amount, bool critical)
        {
            // Colour is looked up by the stat's name string.
            var colour = StatManager.GetStatAssociatedColour(stat);

            ShowStatChange(stat, colour, amount, critical);
        }

        public void ShowStatChange(CreatureStat stat, int amount, bool critical)
        {
            var colour = StatManager.GetStatAssociatedColour(stat.Name);

            ShowStatChange(stat.Name, colour, amount, critical);
        }

        /// <summary>
        /// Plain message in white that bounces, with no sign or stat formatting.
        /// </summary>
        public void ShowStatChange(string notification)
        {
             AddNotification(ConstructStatNotification(_telleraGame, _creature, notification));
        }

        public void ShowStatChangeFloat(string notification)
        {
             AddNotification(ConstructStatNotificationFloat(_telleraGame, _creature, notification, Color.White));
        }

        public void ShowStatChangeFloat(string notification, Color color)
        {
                AddNotification(ConstructStatNotificationFloat(_telleraGame, _creature, notification, color));
        }

        /// <summary>
        /// Prefixes "+" and floats the text, e.g. "Str" becomes "+Str" in the stat's colour.
        /// </summary>
        public void ShowStatChangeBuff(string stat)
        {
            var statNotification = String.Format("+{0}", stat);
            var statNotificationColour = StatManager.GetStatAssociatedColour(stat);
            AddNotification(ConstructStatNotificationFloat(_telleraGame, _creature, statNotification, statNotificationColour));
        }

        public void ShowStatChangeBuff(CreatureStat stat)
        {

            ShowStatChangeBuff(stat.Name);
        }

        /// <summary>
        /// Queues an icon sprite instead of text, built with the game passed here.
        /// </summary>
        public void ShowEmotionFloat(GameHost game, Texture2D icon)
        {
            AddNotification(ConstructNotificationIconFloat(game, _creature, icon));
        }
    }
}
