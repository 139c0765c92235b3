/*
 * "VICTORY" alert with a background shine and the creature's icon. When XP is shown,
 * tap-to-dismiss is turned off in the constructor, and an XP stat bar is added.
 */
using Microsoft.Xna.Framework;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle
{
    public class AlertBoxSingleVictory : AlertBoxSingle
    {
        /// <summary>
        /// A victory alert box, showing shine, icon and xp stats.
        /// </summary>
        public AlertBoxSingleVictory(TelleraMainGame game, CreatureObject creature, bool showXp)
            : base(game)
        {
            Title = "VICTORY";
            TitleScaleAlteration = 1.2f;
            ShowBackgroundShine();
            ShowCreatureIcon(creature);
            // Without XP the box keeps its default tap-to-dismiss setting and has no stat bar.
            if (!showXp) return;
            DisableTapToDismiss();
            ShowStatBar(game, creature, StatBar.BarType.Xp);
        }

        public override void Update(GameTime gameTime)
        {
            // Turns tap-to-dismiss back on for the first Update in which the box is neither
            // collapsing nor exploding, so an XP box cannot be tapped away during that animation.
            if (!IsCollapsingOrExploding)
                EnableTapToDismiss();
            base.Update(gameTime);
        }
    }
}
