/*
 * "Exploring" alert that shows a loading icon and pulses every frame until something else
 * dismisses it.
 */
using Microsoft.Xna.Framework;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle
{
    public class AlertBoxSingleAdventure : AlertBoxSingle
    {
        #region Constructor

        public AlertBoxSingleAdventure(TelleraMainGame game)
            : base(game, "Exploring")
        {
            ShowLoadingIcon();
        }

        #endregion
        #region Methods

        public override void Update(GameTime gameTime)
        {
            // The pulse runs before base.Update, so it applies to every frame the box is updated.
            PulseObject(gameTime);
            base.Update(gameTime);
        }

        #endregion
    }
}
