/*
 * Runs a three-card pick. The constructor lays the cards out in a triangle around the screen
 * centre, and SetUpCards slides them in and adds them to the game objects, so cards appear only
 * after it is called. Update polls every card each frame. A card reporting its action complete
 * gets selected and the others are dismissed. A card reporting itself flipped brings up a black
 * fader and the loot notification. Once that notification is dismissed, navigation returns to
 * Tellera mode.
 */
using System.Collections.Generic;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraHandlers
{
    internal class HandlerCardGame : TelleraHandlerBase
    {
        private readonly List<CardObject> _cardList = new List<CardObject>();
        private readonly TelleraMainGame _game;
        private UiBox _lootNotification;

        public HandlerCardGame(TelleraMainGame game)
            : base(game)
        {
            _game = game;
            Texture2D cardTexture = _game.Textures["Card"];
            // The card texture's size sets the offsets, using integer halves plus a 20-unit gap.
            // For a 100x150 card: top sits at centre + (0, -95), left at centre + (-70, 95) and
            // right at centre + (70, 95).
            Vector2 topPosition = ResolutionCalculator.ScreenCentre + new Vector2(0.0f, -(cardTexture.Height / 2 + 20));
            Vector2 leftPosition = ResolutionCalculator.ScreenCentre + new Vector2(-(cardTexture.Width / 2 + 20), cardTexture.Height / 2 + 20);
            Vector2 rightPosition = ResolutionCalculator.ScreenCentre + new Vector2(cardTexture.Width / 2 + 20, cardTexture.Height / 2 + 20);
            CardObject topCard = new CardObject(game, topPosition, cardTexture, CardObject.CardPositions.Top)
            {
                LayerDepth = 0.2f
            };
            CardObject leftCard = new CardObject(game, leftPosition, cardTexture, CardObject.CardPositions.Left)
            {
                LayerDepth = 0.2f
            };
            CardObject rightCard = new CardObject(game, rightPosition, cardTexture, CardObject.CardPositions.Right)
            {
                LayerDepth = 0.2f
            };
            _cardList.Add(topCard);
            _cardList.Add(leftCard);
            _cardList.Add(rightCard);
        }

        public void SetUpCards(TelleraMainGame game)
        {
            foreach (CardObject cardObject in _cardList)
            {
                cardObject.SlideInObject();
                game.GameObjects.Add(cardObject);
            }
        }

        /// <summary>
        /// The chosen card moves to the screen centre, and every other card in the list is
        /// dismissed.
        /// </summary>
        private void SelectCard(CardObject selectedCard)
        {
            foreach (CardObject cardObject in _cardList)
            {
                if (cardObject != selectedCard)
                    cardObject.DismissCard();
            }
            selectedCard.SelectCard(ResolutionCalculator.ScreenCentre);
        }

        /// <summary>
        /// Generates adventure loot and hands it to the user. The returned box is kept in
        /// _lootNotification so Update can tell when it has been dismissed.
        /// </summary>
        private void ShowWonLoot(TelleraMainGame game)
        {
            FaderObject faderObject = new FaderObject(game, Color.Black)
            {
                LayerDepth = 0.499f
            };
            faderObject.FadeInObject();
            game.GameObjects.Add(faderObject);
            Item lootFromAdventure = LootGenerator.GenerateLootFromAdventure(game);
            _lootNotification = DataManager.User.ResultOfGivingLoot(game, lootFromAdventure);
            game.GameObjects.Add(_lootNotification);
        }

        public override void Update(GameTime gameTime)
        {
            foreach (CardObject cardObject in _cardList)
            {
                // Both flags are read every frame, so SelectCard and ShowWonLoot run on each
                // Update in which a card reports them.
                if (cardObject.ActionComplete)
                    SelectCard(cardObject);
                if (cardObject.CardFlipped)
                    ShowWonLoot(_game);
            }
            // _lootNotification stays null until ShowWonLoot runs, so this check does nothing
            // before loot is shown.
            if (_lootNotification != null && _lootNotification.AlertBoxDismissed)
                NavigationManager.SetModeToTellera();
            base.Update(gameTime);
        }
    }
}
