/*
 * Lays out a row of tab buttons over a decorator texture and tracks which tab was last clicked.
 * The constructor positions each button, tags the buttons 1, 2, 3 and so on in list order, and
 * adds them to the game's objects. Each Update then copies the tag of any button whose
 * ActionComplete is set into CurrentTab, which starts at 1.
 */
using System.Collections.Generic;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI
{
    public class TabButton : ButtonObject
    {
        public byte TabTag;

        public TabButton(TelleraMainGame game, Vector2 position, Texture2D texture)
            : base(game, position, texture)
        {
        }
    }

    public class TabBarObject : SpriteObject
    {
        private readonly List<TabButton> _buttonList;

        public byte CurrentTab;

        public TabBarObject(TelleraMainGame game, Vector2 position, List<TabButton> buttonList,float layerDepth)
            : base(game, position)
        {
            SpriteTexture = game.Textures["TabDecorator"];
            CurrentTab = 1;
            LayerDepth = 0.9f;
            _buttonList = buttonList;
            LayerDepth = layerDepth;

            SetupButtons(game,_buttonList);
        }

        private void SetupButtons(TelleraMainGame game, IEnumerable<TabButton> buttonList)
        {
            byte tabTag = 1;
            int increase = 1;

            foreach (var nextButton in buttonList)
            {
                // Buttons sit at odd sixths of the decorator width (1/6, 3/6, 5/6), so three
                // buttons are spread evenly. For example, a width of 600 gives x values of 100,
                // 300 and 500. A fourth button would land at 7/6, past the decorator's width.
                var x = (SpriteTexture.Width / 6f) * increase;

                float y = SpriteTexture.Height / 2f;

                nextButton.SetPosition(Position + new Vector2(x, y));

                // Each button's depth is set 0.01 below the bar's LayerDepth.
                nextButton.LayerDepth = LayerDepth - .01f;

                nextButton.TabTag = tabTag;

                nextButton.SetScale(.7f);

                game.GameObjects.Add(nextButton);

                tabTag++;

                increase += 2;
            }
        }

        private void CheckForButtonInteraction()
        {
            foreach (var nextButton in _buttonList)
            {
                // If several buttons report ActionComplete in the same frame, the last one in list
                // order sets CurrentTab.
                if (nextButton.ActionComplete)
                    CurrentTab = nextButton.TabTag;
            }
        }

        public override void Update(GameTime gameTime)
        {
            CheckForButtonInteraction();

            base.Update(gameTime);
        }
    }
}
