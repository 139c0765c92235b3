/*
 * Base for game buttons. Each constructor path stores the game and sets layer depth 0.5 and the
 * ConfirmSound click sound, either directly or by chaining to a constructor that does. Text and
 * TextIcon are rendered with the framework's game font.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    public class ButtonObject : ClickableObject
    {
        protected TelleraMainGame TelleraGame;


        /// <summary>
        /// Only this texture-less path sets Scale and InitialScale to one here, while the texture
        /// constructor does not set scale itself.
        /// </summary>
        public ButtonObject(TelleraMainGame game) :
            base(game)
        {
            TelleraGame = game;

            Scale = Vector2.One;
            InitialScale = Scale;

            LayerDepth = 0.5f;

            ClickSound = game.SoundEffects["ConfirmSound"];
        }




        public ButtonObject(TelleraMainGame game, Vector2 position) :
            this(game)
        {
            SetPosition(position);
        }




        public ButtonObject(TelleraMainGame game, Vector2 position, Texture2D texture) :
            base(game, position, texture)
        {
            TelleraGame = game;

            LayerDepth = 0.5f;

            ClickSound = game.SoundEffects["ConfirmSound"];
        }




        /// <summary>
        /// InitialScale is kept equal to the given scale, so both start the same.
        /// </summary>
        public ButtonObject(TelleraMainGame game, Vector2 position, Texture2D texture, Vector2 scale) :
            this(game, position, texture)
        {
            TelleraGame = game;

            Scale = scale;
            InitialScale = scale;
        }






        public ButtonObject(TelleraMainGame game, Vector2 position, Texture2D texture, string text) :
            this(game, position, texture)
        {
            SetText(text, GameHost.GameFont);
        }



        public string Text
        {
            get { return UiText; }
            set { SetText(value, GameHost.GameFont); }
        }


        /// <summary>
        /// Write-only, with no getter for the icon text.
        /// </summary>
        public string TextIcon
        {
            set { SetTextIcon(value, GameHost.GameFont); }
        }
    }
}
