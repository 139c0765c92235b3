/*
 * Tracks the droppings a creature leaves and places them on screen. AddPoop creates PoopObjects,
 * capped at MaxPoops, and gives each one a distinct horizontal slot from a shared pool.
 * DeployPoops then shows every queued poop at once, and CheckForNewPoops reveals the next
 * undisplayed poop with sound and effects. PoopList and DisplayedPoops are shared static state,
 * and DisplayedPoops is the index of the first poop not yet on screen.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Emotions;
using Microsoft.Xna.Framework;

#endregion

namespace Tellera.TelleraCore.TelleraManagers
{
    internal static class PoopManager
    {
        #region Initial Values

        public const byte MaxPoops = 5;

        private static readonly List<Vector2> PossiblePoopPositions = new List<Vector2>();

        public static List<PoopObject> PoopList = new List<PoopObject>();

        public static int InitialPoops;
        public static int DisplayedPoops;

        #endregion

        #region Private Methods

        /// <summary>
        ///     Generates a list of possible positions for a poop to go
        /// </summary>
        private static void PopulatePossiblePoopPositions()
        {
            // Slots sit at even twelfths of the screen width: with a width of 1200 the increment
            // is 100, and x runs 200, 400, 600, 800, 1000, one slot per possible poop.
            int increment = ResolutionCalculator.ScreenSize.Width/12;
            for (int i = 1; i <= MaxPoops; i++)
            {
                var possiblePosition = new Vector2(increment*(i*2), 0);
                PossiblePoopPositions.Add(possiblePosition);
            }
        }


        /// <summary>
        ///     Generates a poop gameobject and returns it for display
        /// </summary>
        private static PoopObject GeneratePoop(TelleraMainGame game)
        {
            if (!PossiblePoopPositions.Any())
                PopulatePossiblePoopPositions();
            Vector2 randomSpotPosition = RandomNumberCalculator.RandomEntryFromList(PossiblePoopPositions);
            // Taking the slot out of the pool keeps poops apart; once all five slots are used, the
            // pool is rebuilt on the next call.
            PossiblePoopPositions.Remove(randomSpotPosition);
            return new PoopObject(game, Vector2.Zero)
            {
                RandomPosition = randomSpotPosition
            };
        }

        private static void ShowPoop(GameHost game, CreatureObject creature, PoopObject poop)
        {
            // Y comes from the creature, its bottom edge raised by a third of the poop texture
            // height; x comes only from the slot.
            float yPoopPosition = creature.BottomPosition.Y - poop.SpriteTexture.Height/3f;
            var displayPosition = new Vector2(0, yPoopPosition);
            poop.SetPosition(displayPosition + poop.RandomPosition);
            BackgroundManager.OrderLayerDepth(PoopList, creature.LayerDepth);
            game.GameObjects.Add(poop);
            poop.ShowFlies();
            DisplayedPoops++;
        }

        #endregion

        public static void AddPoop(TelleraMainGame game, CreatureObject creature, int ammount)
        {
            if (PoopList == null) PoopList = new List<PoopObject>();
            // The cap is checked both before and inside the loop, so a large ammount still stops
            // at MaxPoops; dead creatures and eggs produce none.
            if (PoopList.Count >= MaxPoops) return;
            if (creature.IsDead) return;
            if (creature.IsEgg) return;
            for (int a = 0; a < ammount; a++)
            {
                PoopObject poop = GeneratePoop(game);
                PoopList.Add(poop);
                if (PoopList.Count >= MaxPoops) return;
            }
        }

        public static void DeployPoops(TelleraMainGame game, CreatureObject creature)
        {
            // Resets the counter because every poop in PoopList is shown again from index zero.
            DisplayedPoops = 0;
            InitialPoops = PoopList.Count;
            foreach (PoopObject poop in PoopList)
            {
                ShowPoop(game, creature, poop);
            }
        }

        public static void CheckForNewPoops(TelleraMainGame game, CreatureObject creature)
        {
            // Shows at most one new poop per call, the one at index DisplayedPoops, which ShowPoop
            // then advances.
            if (PoopList.Count <= DisplayedPoops) return;
            PoopObject poop = PoopList.ElementAt(DisplayedPoops);
            ShowPoop(game, creature, poop);
            SoundEffectGenerator.PlayPoopSoundEffect();
            poop.ExplodeObject();
            poop.Flies.FadeInObject();
        }
    }
}
