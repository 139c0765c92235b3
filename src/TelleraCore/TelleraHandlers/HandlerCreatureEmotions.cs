/*
 * Watches one creature each frame while it is alive. It floats emotion icons for stats that just
 * increased. When no speech bubble is showing, or the last one has finished collapsing, it picks
 * the most pressing need and shows a bubble for it. Needs are checked in this order: gift, active
 * desire, sickness, injury, low fed, low hygiene, low attention. The current bubble is held in a
 * static field shared by all instances, and the constructor resets it to null.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Emotions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraHandlers
{
    public class HandlerCreatureEmotions : GameObjectBase
    {
        /// <summary>
        /// A stat value below 5 counts as low. For example, Fed at 4 triggers a bubble and Fed at 5
        /// does not.
        /// </summary>
        public const byte WarningLevel = 5;
        /// <summary>
        /// This field is static, so it is shared across instances. A new handler clears it, which
        /// lets the next Update evaluate the creature at once.
        /// </summary>
        private static CreatureSpeechBubble _currentSpeechBubble;
        private readonly CreatureObject _creature;
        private readonly TelleraMainGame _game;

        public HandlerCreatureEmotions(TelleraMainGame game, CreatureObject creature)
            : base(game)
        {
            _game = game;
            _creature = creature;
            _currentSpeechBubble = null;
        }

        private static Vector2 SpeechBubblePosition(CreatureObject creature)
        {
            // Places the bubble 121.5 units above the creature's stat notification position, since
            // screen Y grows downward.
            return creature.StatNotificationPosition - new Vector2(0.0f, 121.5f);
        }

        /// <summary>
        /// Three overloads build a bubble from an activity type, a stat or a desire. The activity
        /// and stat versions call ExplodeObject before adding the bubble.
        /// </summary>
        private static void GenerateSpeechBubble(TelleraMainGame game, CreatureObject creature, CreatureSpeechBubble.ActivityType type)
        {
            _currentSpeechBubble = new CreatureSpeechBubble(game, SpeechBubblePosition(creature), creature, type);
            _currentSpeechBubble.ExplodeObject();
            game.GameObjects.Add(_currentSpeechBubble);
        }

        private static void GenerateSpeechBubble(TelleraMainGame game, CreatureObject creature, CreatureStat stat)
        {
            _currentSpeechBubble = new CreatureSpeechBubble(game, SpeechBubblePosition(creature), creature, CreatureSpeechBubble.ActivityType.Stat, stat);
            _currentSpeechBubble.ExplodeObject();
            game.GameObjects.Add(_currentSpeechBubble);
        }

        /// <summary>
        /// Unlike the other overloads, the desire bubble is added without an ExplodeObject call.
        /// </summary>
        private static void GenerateSpeechBubble(TelleraMainGame game, CreatureObject creature, CreatureDesire desire)
        {
            _currentSpeechBubble = new CreatureSpeechBubble(game, SpeechBubblePosition(creature), creature, CreatureSpeechBubble.ActivityType.Desire, desire);
            game.GameObjects.Add(_currentSpeechBubble);
        }

        private static void CheckSpeechBubbleStatus(TelleraMainGame game, CreatureObject creature)
        {
            // Only one bubble shows at a time. A new evaluation runs only when no bubble exists or
            // the previous one has finished collapsing.
            if (_currentSpeechBubble != null && !_currentSpeechBubble.CollapseAnimationCompleted)
                return;
            EvaluateCreatureStatus(game, creature);
        }

        private static void EvaluateCreatureStatus(TelleraMainGame game, CreatureObject creature)
        {
            // The first matching branch wins. A creature that has a gift and is also sick shows
            // only the gift bubble.
            if (creature.HasGift)
                GenerateSpeechBubble(game, creature, CreatureSpeechBubble.ActivityType.MysteryGift);
            else if (DesireManager.HasDesire)
                GenerateSpeechBubble(game, creature, DesireManager.ActiveDesire);
            else if (creature.IsSick)
            {
                GenerateSpeechBubble(game, creature, creature.Sickness);
            }
            else if (creature.IsInjured)
                GenerateSpeechBubble(game, creature, creature.Hp);
            else if (creature.Fed.GetValue() < WarningLevel)
                GenerateSpeechBubble(game, creature, creature.Fed);
            else if (creature.Hygine.GetValue() < WarningLevel)
                GenerateSpeechBubble(game, creature, creature.Hygine);
            else
            {
                // When attention is also fine, no bubble is made. The collapsed bubble stays as
                // current, so evaluation repeats on every later frame.
                if (creature.Attention.GetValue() >= WarningLevel)
                    return;
                GenerateSpeechBubble(game, creature, creature.Attention);
            }
        }

        /// <summary>
        /// Each stat is checked on its own, so one frame can show up to three emotion floats.
        /// </summary>
        private void CheckCreatureEmotions(CreatureObject creature)
        {
            if (creature.Attention.StatIncreased)
                creature.Notifications.ShowEmotionFloat(CurrentGame, CurrentGame.Textures["Heart"]);
            if (creature.Happiness.StatIncreased)
                creature.Notifications.ShowEmotionFloat(CurrentGame, CurrentGame.Textures["Happy"]);
            if (creature.Fed.StatIncreased)
                creature.Notifications.ShowEmotionFloat(CurrentGame, CurrentGame.Textures["Fed"]);
        }

        public override void Update(GameTime gameTime)
        {
            // A dead creature gets neither emotion floats nor speech bubbles.
            if (!_creature.IsDead)
            {
                CheckCreatureEmotions(_creature);
                CheckSpeechBubbleStatus(_game, _creature);
            }
            base.Update(gameTime);
        }
    }
}
