/*
 * Alert showing a creature's icon and an HP stat bar. It creates the bar itself and destroys it
 * when the box is dismissed.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle
{
    internal class AlertBoxSingleHp : AlertBoxSingle
    {
        private StatBar _statBar;

        /// <summary>
        /// Creates an alert box with a hp statbar.
        /// </summary>
        public AlertBoxSingleHp(TelleraMainGame game, string text, CreatureObject creature)
            : base(game, text)
        {
            // The creature icon
            ShowCreatureIcon(creature);

            // Create the statbar
            var barTexture = game.Textures["BarTop"];
            // The bar takes the slot a lower button would normally use, based on the "BarTop"
            // texture's size.
            var position = GetDefaultButtonPositionLower(barTexture);
            _statBar = new StatBar(game, position, creature, StatBar.BarType.Hp)
            {
                LayerDepth = LayerDepth - 0.001f
            };
            _statBar.ExplodeObject();
            // Added straight to AlertBoxObjectsList.
            AlertBoxObjectsList.Add(_statBar);
        }

        public override void DismissAlertBox()
        {
            // The bar is destroyed before base dismissal, because this class created it.
            _statBar.DestroyObject();
            base.DismissAlertBox();
        }
    }
}
