/*
 * Shows the creature's inventory in creature mode with a back button to creature info, the basic
 * background and a shop button whose origin is this mode; hardware Back also returns to creature
 * info.
 */
#region

using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeCreatureAbilities : GameModeTellera
    {
        private CreatureObject _creature;

        public ModeCreatureAbilities(TelleraMainGame game) : base(game)
        {
        }

        public override void Reset()
        {
            base.Reset();
            _creature = DataManager.Creature;

            #region Inventory

            // Unlike the battle bag, the inventory here is built from the creature, not the user.
            var inventory = new HandlerBag(TelleraGame, _creature, HandlerBag.InventoryModes.Creature);
            TelleraGame.GameObjects.Add(inventory);

            #endregion

            #region Back button

            var back = UiContentGenerator.GenerateBackButton(TelleraGame,
                NavigationManager.NavigationLocations.ModeCreatureInfo);
            back.ExplodeObject();
            TelleraGame.GameObjects.Add(back);

            #endregion

            BackgroundManager.ShowBasicBackground(TelleraGame);

            #region Shop

            // The shop origin is set before the shop button is shown, so leaving the shop returns
            // here.
            NavigationManager.ShopOrigin = NavigationManager.NavigationLocations.ModeCreatureAbilities;
            UiContentGenerator.ShowShopButton(TelleraGame);

            #endregion
        }

        public override void Activate()
        {
            // Content is built by Reset before the base activation runs.
            Reset();
            base.Activate();
        }

        public override void Update(GameTime gameTime)
        {
            TelleraGame.UpdateAll(gameTime);

            // Checked after all objects have updated this frame.
            if (GamePad.GetState(0).Buttons.Back == ButtonState.Pressed)
            {
                TelleraGame.SetGameMode<ModeCreatureInfo>();
            }

            base.Update(gameTime);
        }
    }
}
