/*
 * Shows a purple-tinted panel holding three buttons in a row: a bag navigation button on the left,
 * a crafting button in the centre and an audio button on the right. The buttons are added straight
 * to the game's objects. Each Update checks the crafting button and raises CraftingManager's flag
 * to show the crafting menu once its click completes.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Menus
{
    class MenuUserInfo : SpriteObject
    {
        private readonly TelleraMainGame _telleraGame;
        private const string TextureName = "UserMenuDecorator";
        private const float ColourOpacity = 0.3f;
        private readonly ButtonObject _craftingButton;

        public MenuUserInfo(TelleraMainGame game, Vector2 position) 
            : base(game, position, game.Textures[TextureName])
        {
            _telleraGame = game;

            LayerDepth = GameLayers.MenuLayerDepth;
            // Purple at 30% opacity, so the scene stays visible behind the panel.
            SpriteColour = GameColours.Purple * ColourOpacity;

            // Buttons sit 0.001 below the panel's depth so they sort apart from it.
            var buttonLayerDepth = LayerDepth - 0.001f;
            // The side buttons sit two sixths (one third) of the panel width from its centre. For
            // example, a 600-wide texture puts them 200 pixels left and right.
            var buttonOffset = SpriteTexture.Width/6;

            var craftingButtonPos = Position - new Vector2(buttonOffset*2, 0);
            var equipmentButtonPos = Position;
            var audioButtonPos = Position + new Vector2(buttonOffset*2, 0);

            var buttonBagTexture = game.Textures["BagButton"];
            var buttonGenericTexture = game.Textures["ButtonRound"];
            var buttonCraftingTexture = game.Textures["IconCrafting"];

            // Despite the position's name, the bag button takes the left slot and the crafting
            // button the centre.
            var buttonBag = new NavButton(game, craftingButtonPos, buttonBagTexture, NavigationManager.NavigationLocations.ModeBag)
            {
                LayerDepth = buttonLayerDepth,
                ClickSound = game.SoundEffects["BagSound"]
            };
            game.GameObjects.Add(buttonBag);

            _craftingButton = new ButtonObject(game, equipmentButtonPos, buttonGenericTexture)
            {
                LayerDepth = buttonLayerDepth,
                ClickSound = game.SoundEffects["CraftingSound"],
                SpriteIcon = buttonCraftingTexture,
                SpriteIconScaleAlteration = 0.6f,
            };
            game.GameObjects.Add(_craftingButton);

            var buttonAudio = new AudioButton(game, audioButtonPos)
            {
                LayerDepth = buttonLayerDepth
            };
            game.GameObjects.Add(buttonAudio);
        }

        /// <summary>
        /// Only reacts on the frame the click finishes; it only sets the flag, and acting on it is
        /// left to CraftingManager.
        /// </summary>
        private void CheckCraftingButton(TelleraMainGame game, ButtonObject clickable)
        {
            if (!clickable.ActionComplete) return;

            CraftingManager.ShowCraftingMenu = true;
        }

        public override void Update(GameTime gameTime)
        {
            CheckCraftingButton(_telleraGame, _craftingButton);
            base.Update(gameTime);
        }
    }
}
