/*
 * A clickable poop sprite that carries a fly swarm. When clicked, it removes itself from
 * PoopManager's list and count and awards hygiene experience to the current creature. Where poops
 * overlap, IsSpriteAtPoint lets only one of them take the click.
 */
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.Emotions
{
    public class PoopObject : ButtonObject
    {
        #region Fields
        public AnimatedSpriteObject Flies;
        private const string PoopTexture = "Poop";
        public Vector2 RandomPosition;
        #endregion

        #region Constructors

        public PoopObject(TelleraMainGame game, Vector2 position) : base(game, position, game.Textures[PoopTexture])
        {
            var flyPosition = position - new Vector2(0,SpriteTexture.Height/2f);
            // This swarm is created but not added to the game's objects; ShowFlies replaces it
            // with one that is, placed above the poop's current position.
            Flies = new FlyObject(game, flyPosition);
            
            // Scale
            var scale = GameFramework.FrameworkCalculators.RandomNumberCalculator.RandomNext(0.75f, 1.2f);
            SetScale(scale);
            ClickSound = null;
        }


        public void ShowFlies()
        {
            var position = Position -  new Vector2(0, SpriteTexture.Height / 2f);
            Flies = new FlyObject(TelleraGame, position) {LayerDepth = LayerDepth};
            TelleraGame.GameObjects.Add(Flies);
        }

        public override void ClickAction(GameTime gameTime)
        {
            DestroyObject();
            SoundEffectGenerator.PlayPoopSoundEffect();
            Flies.FadeOutAndDestroyObject();
            // PoopList and DisplayedPoops are kept in step here, so a poop removed any other way
            // has to update both.
            PoopManager.PoopList.Remove(this);
            PoopManager.DisplayedPoops--;
            var creature = DataManager.Creature;
            creature.AddXp(XpGenerator.GenerateXpHygine(creature));
            base.ClickAction(gameTime);
        }

        /// <summary>
        /// A poop refuses the point if another listed poop that is not deeper than it contains that
        /// point; for poops at depths 0.2 and 0.5 over one spot, only the 0.2 one reports a hit.
        /// </summary>
        public override bool IsSpriteAtPoint(Vector2 testPosition)
        {
            foreach (var poop in PoopManager.PoopList)
            {
                if (LayerDepth < poop.LayerDepth) continue;
                if (this == poop) continue;
                if (poop.IsPointInObject(testPosition))
                    return false;
            }

            return base.IsSpriteAtPoint(testPosition);
        }

        #endregion

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // While the game is paused, the selection is cleared after each update.
            if (GameActionManager.GamePaused)
            {
                Selected = false;
            }
        }
    }
}
