using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Emotions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraHandlers
{
    /// <summary>
    /// Shows mood floats when stats rise and raises one speech bubble at a time for the creature's
    /// most pressing need.
    /// </summary>
    public class HandlerCreatureEmotions : GameObjectBase
    {
        /// <summary>
        /// Stats below this value count as low enough for a speech bubble.
        /// </summary>
        public const byte WarningLevel = 5;
        /// <summary>
        /// Static, so only one bubble exists across all instances; the constructor clears it so a
        /// new handler starts without one.
        /// </summary>
        private static CreatureSpeechBubble _currentSpeechBubble;
        private readonly CreatureObject _creature;
        private readonly TelleraMainGame _game;

        public HandlerCreatureEmotions(TelleraMainGame game, CreatureObject creature)
            : base(game)
        {
            this._game = game;
            this._creature = creature;
            HandlerCreatureEmotions._currentSpeechBubble = null;
        }

        private static Vector2 SpeechBubblePosition(CreatureObject creature)
        {
            // The bubble is drawn 121.5 pixels above the creature's stat notification point.
            Vector2 vector2 = new Vector2(0.0f, 121.5f);
            return creature.StatNotificationPosition - vector2;
        }

        private static void GenerateSpeechBubble(TelleraMainGame game, CreatureObject creature, CreatureSpeechBubble.ActivityType type)
        {
            HandlerCreatureEmotions._currentSpeechBubble = new CreatureSpeechBubble(game, HandlerCreatureEmotions.SpeechBubblePosition(creature), creature, type);
            HandlerCreatureEmotions._currentSpeechBubble.ExplodeObject();
            game.GameObjects.Add(HandlerCreatureEmotions._currentSpeechBubble);
        }

        private static void GenerateSpeechBubble(TelleraMainGame game, CreatureObject creature, CreatureStat stat)
        {
            HandlerCreatureEmotions._currentSpeechBubble = new CreatureSpeechBubble(game, HandlerCreatureEmotions.SpeechBubblePosition(creature), creature, CreatureSpeechBubble.ActivityType.Stat, stat);
            HandlerCreatureEmotions._currentSpeechBubble.ExplodeObject();
            game.GameObjects.Add(HandlerCreatureEmotions._currentSpeechBubble);
        }

        /// <summary>
        /// Unlike the other overloads, the desire bubble is added without the explode animation.
        /// </summary>
        private static void GenerateSpeechBubble(TelleraMainGame game, CreatureObject creautre, CreatureDesire desire)
        {
            HandlerCreatureEmotions._currentSpeechBubble = new CreatureSpeechBubble(game, HandlerCreatureEmotions.SpeechBubblePosition(creautre), creautre, CreatureSpeechBubble.ActivityType.Desire, desire);
            game.GameObjects.Add(HandlerCreatureEmotions._currentSpeechBubble);
        }

        /// <summary>
        /// A new bubble is considered only once the current one has finished collapsing, so bubbles
        /// never overlap.
        /// </summary>
        private static void CheckSpeechBubbleStatus(TelleraMainGame game, CreatureObject creature)
        {
            if (HandlerCreatureEmotions._currentSpeechBubble != null && !HandlerCreatureEmotions._currentSpeechBubble.CollapseAnimationCompleted)
                return;
            HandlerCreatureEmotions.EvaluateCreatureStatus(game, creature);
        }

        /// <summary>
        /// Priority order: gift, desire, sickness, injury, then low food, hygiene and attention;
        /// only the first match gets a bubble.
        /// </summary>
        private static void EvaluateCreatureStatus(TelleraMainGame game, CreatureObject creature)
        {
            if (creature.HasGift)
                HandlerCreatureEmotions.GenerateSpeechBubble(game, creature, CreatureSpeechBubble.ActivityType.MysteryGift);
            else if (DesireManager.HasDesire)
                HandlerCreatureEmotions.GenerateSpeechBubble(game, creature, DesireManager.ActiveDesire);
            else if (creature.IsSick)
            {
                HandlerCreatureEmotions.GenerateSpeechBubble(game, creature, creature.Sickness);
            }
            else if (creature.IsInjured)
                HandlerCreatureEmotions.GenerateSpeechBubble(game, creature, creature.Hp);
            else if (creature.Fed.GetValue() < 5)
                HandlerCreatureEmotions.GenerateSpeechBubble(game, creature, creature.Fed);
            else if (creature.Hygine.GetValue() < 5)
                HandlerCreatureEmotions.GenerateSpeechBubble(game, creature, creature.Hygine);
            else
            {
                // With no need below the warning level no bubble is made, and the check repeats on
                // the next frame.
                if (creature.Attention.GetValue() >= 5)
                    return;
                HandlerCreatureEmotions.GenerateSpeechBubble(game, creature, creature.Attention);
            }
        }

        private void CheckCreatureEmotions(CreatureObject creature)
        {
            if (creature.Attention.StatIncreased)
                creature.Notifications.ShowEmotionFloat(this.CurrentGame, this.CurrentGame.Textures["Heart"]);
            if (creature.Happiness.StatIncreased)
                creature.Notifications.ShowEmotionFloat(this.CurrentGame, this.CurrentGame.Textures["Happy"]);
            if (creature.Fed.StatIncreased)
                creature.Notifications.ShowEmotionFloat(this.CurrentGame, this.CurrentGame.Textures["Fed"]);
        }

        public override void Update(GameTime gameTime)
        {
            // A dead creature shows neither emotions nor bubbles.
            if (!this._creature.IsDead)
            {
                this.CheckCreatureEmotions(this._creature);
                HandlerCreatureEmotions.CheckSpeechBubbleStatus(this._game, this._creature);
            }
            base.Update(gameTime);
        }
    }
}
