/*
 * "Searching" alert shown while a battle search runs. Cancel and Practice both put the battle
 * stage back to ReadyForSearch, then raise their flag and dismiss. The Battle flag is never set in
 * this class.
 */
using Microsoft.Xna.Framework;
using Tellera.TelleraCore.TelleraModes;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle
{
    public class AlertBoxSingleBattle : AlertBoxSingle
    {
        #region Fields & Properties

        /// <summary>
        /// Public flags left for the owner of the box to poll after it is dismissed.
        /// </summary>
        public bool Battle;
        public bool Practice;
        public bool Cancel;

        #endregion

        #region Constructor

        public AlertBoxSingleBattle(TelleraMainGame game)
            : base(game, "Searching")
        {
            ShowLoadingIcon();
            LowerButtonLeft.Text = "Cancel";
            LowerButtonRight.Text = "Practice";
            ShowBothLowerButtons();
        }

        #endregion

        #region Methods

        protected override void LowerButtonLeftAction()
        {
            // The stage is reset before the flag is raised and the box closes, so the mode is
            // ready for a new search whichever button was pressed.
            ModeBattle.ModeBattleStage = ModeBattle.BattleStage.ReadyForSearch;
            Cancel = true;
            DismissAlertBox();
        }

        protected override void LowerButtonRightAction()
        {
            // Practice resets the stage exactly as Cancel does; only the flag it raises differs.
            ModeBattle.ModeBattleStage = ModeBattle.BattleStage.ReadyForSearch;
            Practice = true;
            DismissAlertBox();
        }

        public override void Update(GameTime gameTime)
        {
            PulseObject(gameTime);
            base.Update(gameTime);
        }

        #endregion
    }
}
