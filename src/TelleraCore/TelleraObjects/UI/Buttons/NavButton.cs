using Tellera.TelleraCore.TelleraManagers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    /// <summary>
    /// Button that navigates to NavigationLocation when clicked; constructors without a location
    /// leave it at the enum's default value.
    /// </summary>
    public class NavButton : ButtonObject
    {
        /// <summary>
        /// Gets or sets the navigation location.
        /// </summary>
        /// <value>
        /// The navigation location.
        /// </value>
        public NavigationManager.NavigationLocations NavigationLocation { get; set; }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NavButton" /> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="position">The position.</param>
        /// <param name="texture">The texture.</param>
        public NavButton(TelleraMainGame game, Vector2 position, Texture2D texture) : base(game, position, texture) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NavButton" /> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="position">The position.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="scale">The scale.</param>
        public NavButton(TelleraMainGame game, Vector2 position, Texture2D texture, Vector2 scale) : base(game, position, texture, scale) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NavButton" /> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="position">The position.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="navigationLocation">The navigation location.</param>
        public NavButton(TelleraMainGame game, Vector2 position, Texture2D texture, NavigationManager.NavigationLocations navigationLocation) : base(game, position, texture)
        {
            NavigationLocation = navigationLocation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NavButton" /> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="position">The position.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="text">The text.</param>
        public NavButton(TelleraMainGame game, Vector2 position, Texture2D texture, string text) : base(game, position, texture, text) { }

        #endregion

        public override void ClickAction(GameTime gameTime)
        {
            // Base click handling runs before navigation so its effects apply to this button
            // before the mode changes.
            base.ClickAction(gameTime);
            NavigationManager.Navigate(CurrentGame, NavigationLocation);
        }
    }
}
