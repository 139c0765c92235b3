/*
 * Drives the end of a battle. ShowVictory and ShowExit queue alert boxes in a static list, while
 * ShowDefeat fades in a red DEAD text. Each Update closes the flee prompt if the creature has
 * died, advances the defeat screen, and shows queued notifications one at a time while the game is
 * paused. Once the last one is dismissed, the handler dismisses itself and, after a victory, fades
 * to black and switches to Tellera mode.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraHandlers
{
    internal class HandlerModeBattleResolution : TelleraHandlerBase
    {
        /// <summary>
        /// This queue is static, so it is shared by every instance. Entries leave it only through
        /// DeployNotification.
        /// </summary>
        private static readonly List<UiBox> Notifcations = new List<UiBox>();
        private readonly TextObject _defeatedText;
        private bool _defeated;
        private AlertBoxNavigation _alertBoxExit;
        private bool _touchesClear;
        private UiBox _activeNotification;
        private bool _navigateToTellera;
        private bool _notificationActive;

        public HandlerModeBattleResolution(TelleraMainGame game)
            : base(game)
        {
            _defeatedText = new TextObject(game, GameHost.GameFont, ResolutionCalculator.ScreenCentre, "DEAD", TextObject.TextAlignment.Center, TextObject.TextAlignment.Center)
            {
                LayerDepth = 0.2f
            };
            _defeatedText.SetColour(GameColours.Red);
            _defeatedText.SetScale(new Vector2(2f, 2f));
            _navigateToTellera = false;
        }

        private void CheckDefeatScreen(TelleraMainGame game)
        {
            if (!_defeated)
                return;
            // Leaving the defeat screen needs three things: a touch-free frame since ShowDefeat, a
            // new touch, and the text fully faded in.
            if (_touchesClear && game.Touches.Count > 0 && _defeatedText.FadeComplete)
            {
                _defeatedText.FadeOutObject();
                FadeToBlack(game);
            }
            // The handler is dismissed and the mode switched only after the DEAD text has fully
            // faded out, which may be several frames after the touch.
            if (!_defeatedText.FadeOutComplete)
                return;
            DismissHandler();
            TelleraGame.SetGameMode<ModeTellera>();
        }

        private static void FadeToBlack(TelleraMainGame game)
        {
            FaderObject faderObject = new FaderObject(game, GameColours.Black, 1f);
            faderObject.FadeInObject();
            game.GameObjects.Add(faderObject);
        }

        /// <summary>
        /// Picks one of the four quotes at random for the flee prompt's text.
        /// </summary>
        private static string GetQuote()
        {
            return RandomNumberCalculator.RandomEntryFromList(new List<string>
      {
        "Cowards die many deaths",
        "Our doubts are traitors",
        "Veni, Vidi, Defeci",
        "Woe to the vanquished"
      });
        }

        public void ShowExit(TelleraMainGame game)
        {
            // The flee prompt targets Tellera mode and shows both confirm and dismiss buttons. It
            // is only queued here, and CheckNotifications displays it.
            _alertBoxExit = new AlertBoxNavigation(game, GetQuote(), "Flee?", NavigationManager.NavigationLocations.ModeTellera);
            _alertBoxExit.ExplodeObject();
            _alertBoxExit.ShowBothConfirmDismissButtons();
            Notifcations.Add(_alertBoxExit);
        }

        public void ShowDefeat(TelleraMainGame game)
        {
            // Cleared so Update must first see a frame with no touches before a touch can leave
            // the defeat screen.
            _touchesClear = false;
            FaderObject faderObject = new FaderObject(game, Color.Black, 0.95f, 0f);
            faderObject.FadeInObject();
            game.GameObjects.Add(faderObject);
            _defeatedText.FadeInObject();
            game.GameObjects.Add(_defeatedText);
            _defeated = true;
        }

        public void ShowVictory(TelleraMainGame game, TelleraObjects.Creature.CreatureObject creature, TelleraObjects.Creature.CreatureObject enemy)
        {
            _navigateToTellera = true;
            // XP is shown on the victory box only while the creature is below the maximum level.
            bool showXp = creature.Level < StatManager.MaxCreatureLevel;
            AlertBoxSingleVictory alertBoxSingleVictory = new AlertBoxSingleVictory(game, creature, showXp);
            alertBoxSingleVictory.ExplodeObject();
            alertBoxSingleVictory.ShowBackgroundShine();
            Notifcations.Add(alertBoxSingleVictory);
            // The level-up notice is built before XP is added. savedLevel is read before AddXp, so
            // the before and after levels can be compared.
            UiBox notification = NotificationManager.GenerateLevelUpNotification(game, creature);
            int savedLevel = creature.Level;
            int experience = XpGenerator.GenerateXpBattle(creature, enemy);
            creature.AddXp(experience);
            int currentLevel = creature.Level;
            bool levelledUp = StatManager.CheckForLevelUp(savedLevel, currentLevel);
            if (levelledUp)
                Notifcations.Add(notification);
            TelleraObjects.Items.Item lootFromBattle = LootGenerator.GenerateLootFromBattle(game, creature, enemy);
            TelleraObjects.User.UserObject user = DataManager.User;
            // Room is checked for one unit of loot. With a full bag, a bag-full notice is queued
            // and the loot is not added.
            if (!user.EnoughSpaceInInventory(lootFromBattle, 1))
            {
                UiBox notificationFullBag = NotificationManager.GenerateBagFullNotification(game);
                Notifcations.Add(notificationFullBag);
            }
            else
            {
                user.AddItemToInventory(lootFromBattle);
                AlertBox alertBoxItem = new AlertBox(game, lootFromBattle);
                // The item alert uses the loot's click sound when the item has one.
                if (lootFromBattle.ClickSound != null)
                    alertBoxItem.BoxSound = lootFromBattle.ClickSound;
                Notifcations.Add(alertBoxItem);
            }
            // Evolution is checked only after a level-up. The egg check comes first, so at most
            // one evolve notice is queued.
            if (!levelledUp)
                return;
            if (StatManager.CheckForEggEvolve(savedLevel, currentLevel))
            {
                Notifcations.Add(NotificationManager.GenerateEvolveEggNotification(game));
            }
            else
            {
                if (!StatManager.CheckForFoetusEvolve(savedLevel, currentLevel))
                    return;
                Notifcations.Add(NotificationManager.GenerateEvolveFoetusNotification(game));
            }
        }

        /// <summary>
        /// Removes and returns the oldest queued box, first in first out. Callers check Count
        /// first, because indexing an empty List throws.
        /// </summary>
        public static UiBox DeployNotification()
        {
            UiBox uiBox = Notifcations[0];
            Notifcations.RemoveAt(0);
            uiBox.ExplodeObject();
            return uiBox;
        }

        public void CheckNotifications(TelleraMainGame game)
        {
            // While boxes are queued, the game stays paused. The first box is shown at once, and
            // each later one only after the previous box is dismissed.
            if (Notifcations.Count > 0)
            {
                if (!GameActionManager.GamePaused)
                    GameActionManager.PauseGame();
                if (!_notificationActive)
                {
                    _activeNotification = DeployNotification();
                    game.GameObjects.Add(_activeNotification);
                    _notificationActive = true;
                }
                else
                {
                    if (_activeNotification == null || !_activeNotification.AlertBoxDismissed)
                        return;
                    _activeNotification = DeployNotification();
                    game.GameObjects.Add(_activeNotification);
                    _notificationActive = true;
                }
            }
            else
            {
                // With the queue empty, the handler waits for the last shown box to be dismissed
                // before ending.
                if (_activeNotification == null || !_activeNotification.AlertBoxDismissed)
                    return;
                _notificationActive = false;
                // Only after a victory does it fade out and switch to Tellera mode. Otherwise it
                // just dismisses itself.
                if (_navigateToTellera)
                {
                    FadeToBlack(game);
                    DismissHandler();
                    TelleraGame.SetGameMode<ModeTellera>();
                }
                else
                    DismissHandler();
            }
        }

        private void CheckIfCreatureIsDead(TelleraMainGame game)
        {
            // If the creature dies while the flee prompt is on screen and not animating, the
            // prompt is closed quickly.
            if (!DataManager.Creature.IsDead || _alertBoxExit == null || (!game.GameObjects.Contains(_alertBoxExit) || _alertBoxExit.IsCollapsingOrExploding))
                return;
            _alertBoxExit.QuicklyDestroyAlertBox();
        }

        public override void Update(GameTime gameTime)
        {
            CheckIfCreatureIsDead(TelleraGame);
            CheckDefeatScreen(TelleraGame);
            CheckNotifications(TelleraGame);
            // Touches are cleared after CheckDefeatScreen runs, so a clear screen counts from the
            // next frame.
            if (!_touchesClear && TelleraGame.Touches.Count <= 0)
                _touchesClear = true;
            base.Update(gameTime);
        }
    }
}
