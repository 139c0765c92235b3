/*
 * Base mode for Tellera screens. Reset and Deactivate both empty the game's shared object list,
 * and Reset also resets the game action state. Each frame, Draw clears the screen to the
 * background colour and opens one sprite batch scaled by the resolution matrix. Inside that batch
 * it draws the sky if one is set, then the game's sprites and text. Subclasses call
 * CheckCraftingManager from their updates and override the two empty hooks to show crafting menus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraModes
{
    public class GameModeTellera : GameModeBase
    {
        public TelleraMainGame TelleraGame;
        protected const int TopMargin = 50;
        protected const int DisplayInventoryCount = 9;  // the amount of items to display at anytime

        public GameModeTellera(TelleraMainGame game) : base(game)
        {
            TelleraGame = game;
        }

        /// <summary>
        /// Each flag is consumed when it is seen: the hook runs and the flag is cleared, so a menu
        /// opens on one update and not again on every frame.
        /// </summary>
        protected void CheckCraftingManager(TelleraMainGame game)
        {
            if (CraftingManager.ShowCraftingMenu)
            {
                ShowCraftingOptions(game);
                CraftingManager.ShowCraftingMenu = false;
            }
            if (CraftingManager.SelectAnItemForCrafting)
            {
                ShowCraftingBag(game);
                CraftingManager.SelectAnItemForCrafting = false;
            }
        }

        protected virtual void ShowCraftingBag(TelleraMainGame game)
        {
        }

        protected virtual void ShowCraftingOptions(TelleraMainGame game)
        {
        }

        public override void Reset()
        {
            TelleraGame.GameObjects.Clear();
            // Game actions are reset before base.Reset runs.
            GameActionManager.ResetGameAction();
            base.Reset();
        }

        public override void Deactivate()
        {
            TelleraGame.GameObjects.Clear();
            base.Deactivate();
        }

        public override void Draw(GameTime gameTime)
        {
            TelleraGame.GraphicsDevice.Clear(BackgroundManager.BackgroundColour);
            // With BackToFront sorting, a larger layer depth draws further back, so the sky at
            // depth 1 sits behind all other sprites.
            TelleraGame.Sprites.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, ResolutionCalculator.GetTransformationMatrix());
            // The sky is drawn only when it is switched on and has a loaded texture; it is
            // stretched over the viewport bounds.
            if (BackgroundManager.ShowSky && BackgroundManager.SkyTexture != null)
                TelleraGame.Sprites.Draw(BackgroundManager.SkyTexture, CurrentGame.GraphicsDevice.Viewport.Bounds,CurrentGame.GraphicsDevice.Viewport.Bounds, Color.White, 0, Vector2.Zero, SpriteEffects.None, 1);
            TelleraGame.DrawSprites(gameTime, TelleraGame.Sprites);
            TelleraGame.DrawText(gameTime, TelleraGame.Sprites);
            TelleraGame.Sprites.End();
            base.Draw(gameTime);
        }
    }
}
