/*
 * Base for pop-up boxes that offer a row of up to three clickable choices, with an optional
 * pulsing decorator button above the box. Subclasses build their clickables and pass them to
 * AssignItemsToDisplay. They then override SelectionAction and DecoratorAction, which Update calls
 * when a choice or the decorator finishes a click. Dismissing the box destroys the choices before
 * the base box goes away.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Menus
{
    public class MultipleSelectionMenu : UiBox
    {
        private const string MenuTexture = "UserMenuDecorator";
        private const float ButtonLayerDepth = 0.19f;
        /// <summary>
        /// Static, so the decorator is shared by every menu of this type; the most recent call to
        /// ShowMenuDecorator sets it.
        /// </summary>
        private static ClickableObject _menuDecorator;
        protected const byte MenuMargin = 50;
        internal const byte NumberOfBoxes = 3;
        internal List<ClickableObject> ClickableList = new List<ClickableObject>();

        /// <summary>
        /// The item the menu was opened for, read by subclasses when a choice is made.
        /// </summary>
        internal readonly Item IncomingItem;

        public MultipleSelectionMenu(TelleraMainGame game, Item item) : base(game, game.Textures[MenuTexture])
        {
            // Drawn as white at 75% opacity, 1.1 times its size, at depth 0.2. The choices sit
            // just in front at 0.19.
            SetColour(Color.White * 0.75f);
            SetScale(new Vector2(1.1f));

            LayerDepth = 0.2f;
            IncomingItem = item;
        }

        protected void ShowMenuDecorator(TelleraMainGame game, Texture2D icon)
        {
            ShowMenuDecorator(game, icon, GameColours.Purple);
        }

        protected void ShowMenuDecorator(TelleraMainGame game, Texture2D icon, Color color)
        {
            const float decoratorOpacity = 0.7f;
            const float decoratorScale = 1.5f;
            const float decoratorIconScale = 0.66f;

            var buttonTexture = game.Textures["ButtonRoundWhite"];

            // The distance up from the box centre is the 50 margin plus half the box texture's
            // height plus half the button's height, using unscaled sizes. For example, a box 200
            // high with an 80-high button puts the decorator 190 above the centre.
            var menuMargin = MenuMargin + ((SpriteTexture.Height / 2f) + (buttonTexture.Height / 2f));
            var position = Position - new Vector2(0, menuMargin);

            _menuDecorator = new ClickableObject(game, position, buttonTexture)
            {
                LayerDepth = LayerDepth - TextLayerDepthAlteration,
                SpriteIcon = icon,
                SpriteIconScaleAlteration = decoratorIconScale,
                Pulse = true,
            };
            _menuDecorator.SetColour(color * decoratorOpacity);
            _menuDecorator.SetScale(decoratorScale);

            ShowDecorator(_menuDecorator);
        }

        /// <summary>
        /// Lays the clickables out across the box centre and registers them with the box's object
        /// list.
        /// </summary>
        protected void AssignItemsToDisplay(IEnumerable<ClickableObject> generatedClickables)
        {
            ClickableList.Clear();

            var counter = 1;

            var buttonOffset = SpriteTexture.Width / 6;

            foreach (var clickableObject in generatedClickables)
            {
                var clickable = clickableObject;
                // X = centre - 3 offsets + counter offsets, with counter going 1, 3, 5. That
                // places the three choices at -2, 0 and +2 sixths of the box width; a fourth would
                // land at +4.
                var buttonXPos = Position.X - (buttonOffset * (NumberOfBoxes));

                buttonXPos += (buttonOffset * counter);

                var position = new Vector2(buttonXPos, Position.Y);

                // Each choice is exploded into view at depth 0.19, in front of the box's 0.2.
                clickable.ExplodeObject();
                clickable.LayerDepth = ButtonLayerDepth;
                clickable.SetPosition(position);
                ClickableList.Add(clickable);

                counter += 2;
            }

            foreach (var clickable in ClickableList)
            {
                AlertBoxObjectsList.Add(clickable);
            }
        }

        private void CheckForDecoratorInteraction()
        {
            if(_menuDecorator == null) return;

            if (!_menuDecorator.ActionComplete) return;
            DecoratorAction();
        }

        /// <summary>
        /// Loops over a copy of ClickableList so a SelectionAction override can change the list
        /// without breaking the enumeration.
        /// </summary>
        private void CheckForMenuInteraction()
        {
            foreach (var bagItemDecorator in ClickableList.ToList())
            {
                if (!bagItemDecorator.ActionComplete) continue;

                SelectionAction(bagItemDecorator);
            }
        }

        private void DismissClickables()
        {
            foreach (var clickableObject in ClickableList)
            {
               clickableObject.DestroyObject();
            }
        }

        protected virtual void SelectionAction(ClickableObject bagItemDecorator)
        {
            // All inherited functions should check for action here
        }
 
        protected virtual void DecoratorAction()
        {
            // Allow inherited override method to run if there is an action here
        }

        /// <summary>
        /// The left lower button dismisses the whole menu, choices included, before the base
        /// handling runs.
        /// </summary>
        protected override void LowerButtonLeftAction()
        {
            DismissAlertBox();
            base.LowerButtonLeftAction();
        }

        public override void DismissAlertBox()
        {
            DismissClickables();
            base.DismissAlertBox();
        }

        public override void Update(GameTime gameTime)
        {
            CheckForMenuInteraction();
            CheckForDecoratorInteraction();
            base.Update(gameTime);
        }
    }
}
