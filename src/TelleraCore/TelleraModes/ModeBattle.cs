/*
 * Runs the battle screen: activation resets battle state and starts an async search that pauses
 * the game, shows a loading box, derives a seed from the device position and generates an enemy.
 * Update polls the box each frame and, once the player has chosen, either leaves or builds the
 * sprites, info circles, menu and background and unpauses. While the battle runs, Update watches
 * for a dead creature to show the result and drives BattleManager's timer and action loop. Update
 * also reacts to BattleManager's exit-prompt and bag flags, rebuilding the battle when the bag
 * closes. The static stage lets a pending search notice that the mode was left.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.PlatformSpecific;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Tellera.TelleraCore.TelleraObjects.UI.Battle;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeBattle : GameModeTellera
    {
        /// <summary>
        /// ReadyForSearch lets a new search start; Searching covers the position lookup, the wait
        /// and enemy generation.
        /// </summary>
        public enum BattleStage
        {
            ReadyForSearch,
            Searching,
            BattleActive
        }

        /// <summary>
        /// Static, so it is shared by every instance and kept between activations; the async search
        /// rereads it after its awaits to learn whether the battle was left or set up meanwhile.
        /// </summary>
        public static BattleStage ModeBattleStage;
        private readonly List<SpriteObject> _battleObjects = new List<SpriteObject>();
        /// <summary>
        /// While true, CheckLoadingBox watches the loading box; each search sets it again and it is
        /// cleared once a choice is acted on.
        /// </summary>
        private bool _checkLoadingBox = true;
        /// <summary>
        /// Taken from DataManager in Reset; the enemy comes from the search or from practice setup
        /// and is nulled by Reset and ResolveBattle.
        /// </summary>
        private CreatureObject _creature;
        private CreatureObject _enemy;
        private HandlerBag _handlerBag;
        private ButtonObject _handlerBagBackButton;
        private HandlerModeBattleResolution _handlerModeBattleResolution;
        private AlertBoxSingleBattle _loadingBox;
        private MenuBattle _menu;

        #region Constructor

        public ModeBattle(TelleraMainGame game) : base(game)
        {
        }

        #endregion

        /// <summary>
        /// async void, so it returns to Reset at its first await and the rest runs later; callers
        /// never learn when it ends or whether it failed.
        /// </summary>
        private async void SearchForCreatureToBattle(TelleraMainGame game)
        {
            GameActionManager.PauseGame();
            _checkLoadingBox = true;
            _loadingBox = new AlertBoxSingleBattle(game);
            _loadingBox.DisableTapToDismiss();
            GameObjects.Add(_loadingBox);

            Tuple<double, double> position;

            // Only one search runs at a time: a call made while the stage is Searching or
            // BattleActive goes no further.
            if (ModeBattleStage != BattleStage.ReadyForSearch)
            {
                return;
            }

            ModeBattleStage = BattleStage.Searching;

            // Any exception from the location lookup falls back to
            // GameLocationMananger.DefaultValue, so a seed can still be made.
            try
            {
                var positionTask = CurrentGame.GameLocation.GetPosition();
                position = await positionTask;
            }
            catch
            {
                position = GameLocationMananger.DefaultValue;
            }

            await Task.Delay(2000);

            // The mode may have changed during the awaits above; generating an enemy for a mode
            // that is no longer shown is skipped.
            if (game.CurrentGameModeHandler != game.GetGameModeHandler<ModeBattle>())
            {
                return;
            }

            // Deactivate sets the stage back to ReadyForSearch, so leaving the mode during the
            // wait ends the search here.
            if (ModeBattleStage != BattleStage.Searching)
            {
                return;
            }

            // The two position values form the seed that both generates the enemy and is added to
            // the user's found locations before the user is saved.
            var creatureSeed = SeedGenerator.GenerateSeed(position.Item1, position.Item2);
            _enemy = CreatureGenerator.GenerateEnemy(game, creatureSeed);
            UserStats.AddToTotalLocationsFound(creatureSeed);
            DataManager.SaveUser();

            if (ModeBattleStage != BattleStage.Searching)
            {
                return;
            }

            // Battle is set only when the player has not already picked practice or cancel in the
            // box, so CheckLoadingBox acts on that earlier choice.
            if (!_loadingBox.Practice && !_loadingBox.Cancel)
            {
                _loadingBox.Battle = true;
            }

            _loadingBox.DismissAlertBox();
        }

        /// <summary>
        /// Builds the full battle screen from the two creatures; SetupCreatureEnemy must run before
        /// SetupBattleUi, which reads the enemy's shadow and position.
        /// </summary>
        private void SetupBattle(TelleraMainGame game, CreatureObject creature, CreatureObject enemy,
            bool initialLoad)
        {
            _handlerModeBattleResolution = new HandlerModeBattleResolution(game);

            #region Set up the creatures sprites	

            SetupCreatureUser(game, creature);
            SetupCreatureEnemy(game, enemy);

            #endregion

            #region Get data and set up the menu buttons

            var battleParticipants = new List<CreatureObject>
            {
                creature,
                enemy
            };

            // Reset clears the participants, so the first setup registers this pair, while a
            // resume keeps the list BattleManager already holds.
            if (!BattleManager.BattleParticipants.Any())
            {
                BattleManager.SetBattleParticipants(battleParticipants);
            }

            SetupMenu(game, creature);
            // initialLoad is passed as animateHpBar, so the bars animate only on the first setup.
            SetupBattleUi(game, creature, enemy, initialLoad);

            #endregion
        }

        /// <summary>
        /// Removes everything, such as the bag screen, and rebuilds the battle from the stored
        /// creature and enemy, without HP bar animation or the enemy's cry.
        /// </summary>
        private void ResumeBattle(TelleraMainGame game)
        {
            game.GameObjects.Clear();
            SetupBattle(TelleraGame, _creature, _enemy, false);
            AnimateBattleUi(false);
        }

        /// <summary>
        /// Replaces the searched enemy with one generated from the user's creature level instead of
        /// a location seed.
        /// </summary>
        private void SetupPractice(TelleraMainGame game)
        {
            _enemy = CreatureGenerator.GenerateEnemy(game, DataManager.Creature.Level);
        }

        private static void SetupCreatureUser(TelleraMainGame game, CreatureObject creature)
        {
            #region Scaling	

            creature.LayerDepth = 0.8f;
            creature.Scale = new Vector2(1.2f);

            #endregion

            #region Animation and position	

            creature.SetCreatureAnimation(CreatureObject.AnimationModes.BackIdle, false);
            // The user's creature sits near the bottom left; on a 1280-high screen it is placed at
            // (-10, 1050).
            creature.SetupCreaturePosition(
                new Vector2(-10, ResolutionCalculator.ScreenSize.Height - 230));
            creature.SetupCreatureCry();

            #endregion

            game.GameObjects.Add(creature);
        }

        private static void SetupCreatureEnemy(TelleraMainGame game, CreatureObject enemy)
        {
            float scale;
            Vector2 position;

            #region User specific scaling	

            // Wide screens get a smaller enemy placed higher: scale 1.2 at y 20, otherwise 1.5 at
            // y 40, both at the right screen edge.
            if (ResolutionCalculator.IsFatScreen)
            {
                scale = 1.2f;
                position = new Vector2(ResolutionCalculator.ScreenSize.Width, 20f);
            }
            else
            {
                scale = 1.5f;
                position = new Vector2(ResolutionCalculator.ScreenSize.Width, 40f);
            }

            enemy.SetScale(scale);

            #endregion

            #region Enemy initial position

            enemy.SetupCreaturePosition(position);

            #endregion

            #region Play enemy cry

            enemy.SetupCreatureCry();

            #endregion

            #region Set enemy animation	

            enemy.SetCreatureAnimation(CreatureObject.AnimationModes.FrontIdle, false);

            #endregion

            #region Handle image collision

            // Keeps the enemy's vertical centre at least a quarter of the way down: with an
            // 800-high screen the minimum is 200, and a 200-high scaled frame at y 40 gives 140,
            // so y becomes 100.
            var enemyImageHeight = enemy.FrameSizeWithScale.Y / 2f;
            var enemyImageYPosition = position.Y + enemyImageHeight;
            var minYPosition = ResolutionCalculator.ScreenSize.Height / 4f;

            if (enemyImageYPosition < minYPosition)
            {
                position.Y = minYPosition - enemyImageHeight;
                enemy.SetupCreaturePosition(position);
            }

            #endregion

            enemy.GenerateCreatureAbilities();

            game.GameObjects.Add(enemy);

            #region CreatureShadow	

            var enemyShadow = new CreatureShadowObject(game, enemy);

            // The shadow is stored on the enemy because SetupBattleUi reads its layer depth to
            // place the background.
            enemy.CreatureShadow = enemyShadow;

            game.GameObjects.Add(enemyShadow);

            #endregion
        }

        private void SetupBattleUi(TelleraMainGame game, CreatureObject creature, CreatureObject enemy,
            bool animateHpBar)
        {
            float scale;

            // Wide screens shrink the info circles to 0.65 of the texture size.
            if (ResolutionCalculator.IsFatScreen)
            {
                scale = 0.65f;
            }
            else
            {
                scale = 1.0f;
            }

            var circle = game.Textures["BattleInfoCircle"];
            // Half the scaled texture size: a 200 by 200 texture at scale 0.65 gives 65 by 65.
            var circleSize = new Vector2(circle.Width, circle.Height)*scale*0.5f;
            var padding = new Vector2(ResolutionCalculator.ScreenPadding);

            // The enemy circle sits one half-size in from the padded top-left corner.
            var enemyCirclePosition = padding + circleSize;
            var enemyInfo = new BattleInfoObject(game, enemyCirclePosition, game.Textures["BattleInfoCircle"],
                enemy, BattleInfoObject.Modes.Enemy, 0.5f, animateHpBar,
                scale);
            GameObjects.Add(enemyInfo);

            // The user circle is right-aligned on the useful width, raised above the user's
            // creature by half its height plus 40, then moved in by the padding on both axes.
            var userCirclePosition =
                new Vector2(
                    ResolutionCalculator.UsefulScreenSize.X - circleSize.X,
                    creature.PositionY - circleSize.Y);
            userCirclePosition -= new Vector2(0, 40);
            userCirclePosition -= padding;

            var userInfo = new BattleInfoObject(game, userCirclePosition,
                game.Textures["BattleInfoCircle"],
                creature, BattleInfoObject.Modes.UserCreature, 0.5f,
                animateHpBar, scale);
            GameObjects.Add(userInfo);

            #region Initialize the battle background

            // The background starts 120 below the bottom of the enemy's scaled frame.
            var backgroundYPos = enemy.Position.Y + enemy.FrameSize.Y*enemy.Scale.Y - 120;
            var battleBackgroundCenter = ResolutionCalculator.ScreenCentre.X;
            var battleBackgroundPosition = new Vector2(battleBackgroundCenter, backgroundYPos);
            // Depth 0.001 past the shadow's, so the background is ordered just beside the enemy's
            // shadow.
            var battleBackgroundLayerDepth = enemy.CreatureShadow.LayerDepth + 0.001f;
            BackgroundManager.ShowBattleBackground(game, battleBackgroundPosition,
                battleBackgroundLayerDepth);

            #endregion
        }

        private void SetupMenu(TelleraMainGame game, CreatureObject creature)
        {
            var battleDecorator = game.Textures["BattleDecorator"];
            // Centred horizontally with the decorator's full height above the screen bottom.
            var menuPosition = new Vector2(ResolutionCalculator.ScreenCentre.X,
                ResolutionCalculator.ScreenSize.Height - battleDecorator.Height);
            _menu = new MenuBattle(game, menuPosition,
                battleDecorator,
                creature);
            game.GameObjects.Add(_menu);
        }

        private void CheckForBattleEnding(TelleraMainGame game, CreatureObject creature, CreatureObject enemy)
        {
            // Clearing BattleActive below means the result is shown only once per battle.
            if (!BattleManager.BattleActive)
            {
                return;
            }

            if (!CheckIfEitherCreatureIsDead(creature, enemy))
            {
                return;
            }

            BattleManager.BattleActive = false;
            // The resolution handler is added to the game objects so it can show the result.
            game.GameObjects.Add(_handlerModeBattleResolution);

            // CheckIfEitherCreatureIsDead tests the user's creature first, so when both are dead
            // this is a defeat.
            if (creature.IsDead)
            {
                _handlerModeBattleResolution.ShowDefeat(game);
                return;
            }

            // Only a victory records the defeated enemy and saves the file.
            DataManager.User.AddToCreaturesDefeated(enemy);
            _handlerModeBattleResolution.ShowVictory(game, creature, enemy);
            DataManager.SaveFile();
        }

        /// <summary>
        /// Stops at the first dead creature found, user's first, pausing it and playing its unhappy
        /// cry; if both are dead only the user's creature reacts.
        /// </summary>
        public static bool CheckIfEitherCreatureIsDead(CreatureObject creature, CreatureObject enemy)
        {
            if (creature.IsDead)
            {
                creature.Pause();
                creature.PlayUnhappyCry();
                return true;
            }
            if (enemy.IsDead)
            {
                enemy.Pause();
                enemy.PlayUnhappyCry();
                return true;
            }
            return false;
        }

        private void AnimateBattleUi(bool initialLoad)
        {
            _menu.ShowMenu();
            // Marking the battle active lets CheckForBattleEnding and the back button's battle
            // handling take effect.
            BattleManager.BattleActive = true;

            if (initialLoad)
            {
                _enemy.PlayCry();
            }
        }

        /// <summary>
        /// Polled each frame from Update; the flag is cleared before the setup so it cannot start
        /// twice.
        /// </summary>
        private void CheckLoadingBox()
        {
            #region Navigate to the game mode

            if (!_checkLoadingBox)
            {
                return;
            }

            // Waits until the player has cancelled, chosen practice, or the search has set Battle.
            if (!_loadingBox.Cancel && !_loadingBox.Practice && !_loadingBox.Battle)
            {
                return;
            }

            _checkLoadingBox = false;

            // Cancel goes back to the main creature mode without building a battle.
            if (_loadingBox.Cancel)
            {
                TelleraGame.SetGameMode<ModeTellera>();
                return;
            }

            // Practice swaps in a level-based enemy and then continues into the same setup below.
            if (_loadingBox.Practice)
            {
                SetupPractice(TelleraGame);
            }

            #endregion

            #region Set up battle UI and resume game

            try
            {
                // Built on the game thread, which updates and draws the objects it adds. Any
                // exception while building the battle sends the player back to the main creature
                // mode instead of leaving the game paused.
                SetupBattle(TelleraGame, DataManager.Creature, _enemy, true);
                AnimateBattleUi(true);
                // The stage returns to ReadyForSearch once the battle is built, which also stops a
                // search still in progress at its next stage check.
                ModeBattleStage = BattleStage.ReadyForSearch;
                GameActionManager.UnpauseGame();
            }
            catch (Exception)
            {
                NavigationManager.Navigate(TelleraGame, NavigationManager.NavigationLocations.ModeTellera);
            }

            #endregion
        }

        private void ClearBattleUi(TelleraMainGame game)
        {
            // Removes only the objects still present in the game's collection.
            foreach (var spriteObject in _battleObjects
                .Where(spriteObject => game.GameObjects.Contains(spriteObject)))
            {
                game.GameObjects.Remove(spriteObject);
            }
        }

        private void ConfirmExitPrompt(TelleraMainGame game)
        {
            game.GameObjects.Add(_handlerModeBattleResolution);
            // Reuses the resolution handler made in SetupBattle to show the exit prompt.
            _handlerModeBattleResolution.ShowExit(game);
        }

        private void ResolveBattle()
        {
            // The menu and either creature can be null when leaving before or during the search, so
            // each is checked on its own; resetting the enemy's abilities still runs when the
            // user's creature is null.
            _menu?.EnableButtons();

            if (_creature != null)
            {
                // ResetAbilities is called with each creature first and the other second; the
                // enemy call runs even when _creature is null.
                CreatureObject.ResetAbilities(_creature, _enemy);
                _creature.Unpause();
            }

            if (_enemy != null)
            {
                CreatureObject.ResetAbilities(_enemy, _creature);
                // The enemy is destroyed and dropped, so a new one comes from the next search.
                _enemy.DestroyCreature();
                _enemy = null;
            }
        }

        private void ShowBagContents(TelleraMainGame game)
        {
            // Clearing BattleActive keeps ending checks from running while the bag is open.
            BattleManager.BattleActive = false;
            game.GameObjects.Clear();
            // The bag opens in battle mode over an emptied screen; using an item is picked up by
            // CheckHandlerBag.
            _handlerBag = new HandlerBag(TelleraGame, DataManager.User, HandlerBag.InventoryModes.Battle);
            TelleraGame.GameObjects.Add(_handlerBag);

            _handlerBagBackButton = UiContentGenerator.GenerateBackButton(game);
            // Back button from the generator, whose press is caught in Update to resume the
            // battle.
            _handlerBagBackButton.ExplodeObject();
            game.GameObjects.Add(_handlerBagBackButton);

            BackgroundManager.ShowBasicBackground(game);
        }

        #region Reset

        public override void Reset()
        {
            base.Reset();
            // Resets per-battle state before the new search; clearing the participants lets
            // SetupBattle register the new pair.
            _enemy = null;
            BattleManager.BattleActive = false;
            BattleManager.BattleParticipants.Clear();
            _creature = DataManager.Creature;
            BackgroundManager.ClearBackgroundBattle();
            // Started without awaiting, so Reset returns while the search is still waiting on the
            // location and the delay.
            SearchForCreatureToBattle(TelleraGame);
        }

        public override void Activate()
        {
            base.Activate();
            // Each activation starts from a reset and a new search.
            Reset();
        }

        #endregion

        #region Deactivate

        public override void Deactivate()
        {
            // Setting the stage first ends any pending search at its next check.
            ModeBattleStage = BattleStage.ReadyForSearch;
            ResolveBattle();
            BattleManager.ResolveBattle(TelleraGame);
            BackgroundManager.ClearClouds(TelleraGame);
        }

        #endregion

        /// <summary>
        /// Once the bag reports a used item, the action and the user's turn are reset and the
        /// battle is rebuilt.
        /// </summary>
        private void CheckHandlerBag()
        {
            if (_handlerBag == null || !_handlerBag.ItemUsed)
            {
                return;
            }

            GameActionManager.ResetGameAction();
            BattleManager.ResetBattleTurn(_creature);
            ResumeBattle(TelleraGame);
        }

        #region Update and Render

        public override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(0).Buttons.Back == ButtonState.Pressed)
            {
                // While searching, Back leaves at once.
                switch (ModeBattleStage)
                {
                    case BattleStage.Searching:
                        NavigationManager.Navigate(NavigationManager.NavigationLocations.ModeTellera);
                        return;
                    default:

                        // Otherwise Back leaves only during an active battle with no queued
                        // actions; with the battle inactive it does nothing here.
                        if (BattleManager.BattleActive)
                        {
                            if (!BattleManager.BattleQueue.Any())
                            {
                                NavigationManager.Navigate(NavigationManager.NavigationLocations.ModeTellera);
                                return;
                            }
                        }
                        break;
                }
            }

            // The loading box is checked before the ending check, so a battle built this frame is
            // tested in the same Update.
            CheckLoadingBox();
            CheckForBattleEnding(TelleraGame, _creature, _enemy);

            BattleManager.TickBattleTimer();
            BattleManager.ActionBasedLoop(TelleraGame, _menu, _creature, _enemy);

            // BattleManager raises these flags; each is cleared before it is handled so the action
            // runs once.
            if (BattleManager.ConfirmExitPrompt)
            {
                BattleManager.ConfirmExitPrompt = false;
                ConfirmExitPrompt(TelleraGame);
            }

            if (BattleManager.ShowBagContents)
            {
                BattleManager.ShowBagContents = false;
                ShowBagContents(TelleraGame);
            }

            // The back button is let go as the battle resumes, since clearing the objects stops
            // its updates and so leaves its ActionComplete set.
            if (_handlerBagBackButton != null && _handlerBagBackButton.ActionComplete)
            {
                _handlerBagBackButton = null;
                ResumeBattle(TelleraGame);
            }

            CheckHandlerBag();
            // All game objects are updated after this mode's checks, then the base update runs.
            TelleraGame.UpdateAll(gameTime);
            base.Update(gameTime);
        }

        #endregion
    }
}
