/*
 * Runs timed battles from shared static state. TickBattleTimer fills each participant's turn bar
 * by a fixed step until it is full and then marks its turn active. ActionBasedLoop gives each
 * living creature with an active turn its turn against the first other participant. Computer
 * creatures pick an ability at once, while the user's creature queues whichever equipped ability
 * reports ActionComplete, and queuing resets the creature's bar. CheckBattleQueue then carries out
 * at most one queued action per call, and damage actions first play an attack animation and wait
 * for it to end.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraManagers
{
    public static class BattleManager
    {
        /// <summary>
        /// Added to a creature's BattleTurnTick on each TickBattleTimer call while its bar is below
        /// full. With a bar size of 100 the tick runs 0, 26, 52, 78, 104, so the bar reads full
        /// after four calls and the fifth call marks the turn active.
        /// </summary>
        private const byte BattleTickIncrement = 26;

        public static bool BattleActive;
        public static readonly List<BattleAction> BattleQueue = new List<BattleAction>();
        public static List<CreatureObject> BattleParticipants = new List<CreatureObject>();
        /// <summary>
        /// Set by ActionBasedLoop when the escape or bag button reports ActionComplete; nothing in
        /// this class clears either flag.
        /// </summary>
        public static bool ConfirmExitPrompt;
        public static bool ShowBagContents;

        private static void BattleTurn(TelleraMainGame game, CreatureObject source)
        {
            CreatureObject target = null;
            foreach (var participant in BattleParticipants)
            {
                if (participant != source)
                {
                    target = participant;
                    break;
                }
            }
            if (target == null)
            {
                return;
            }
            TurnTick(game, source, target);

            // The user's creature is checked for a pressed ability on every loop call while its
            // turn is active, not just once per turn as in TurnTick.
            if (source.IsUserCreature)
            {
                CheckIfSkillPressed(source, target);
            }
        }

        /// <summary>
        /// SetupTurn limits this to once per turn: it is cleared here and set again only by
        /// ResetBattleTurn. Computer creatures queue their ability here, which ends their turn in
        /// the same call.
        /// </summary>
        private static void TurnTick(TelleraMainGame game, CreatureObject source, CreatureObject target)
        {
            if (!source.SetupTurn)
            {
                return;
            }
            source.SetupTurn = false;

            CheckForActiveSkills(source, target);
            if (!source.IsUserCreature)
            {
                var ability = source.SelectAbility();
                SetupAbility(source, target, ability);
            }
        }

        private static void CheckForActiveSkills(CreatureObject source, CreatureObject target)
        {
            foreach (var ability in source.EquippedAbilities)
            {
                ability.Value.CheckForActiveSkills(source, target);
            }
        }

        private static void CheckIfSkillPressed(CreatureObject source, CreatureObject target)
        {
            var activeAbilities = source.EquippedAbilities.Where(ability => ability.Value.ActionComplete);
            foreach (var ability in activeAbilities)
            {
                SetupAbility(source, target, ability.Value);
            }
        }

        private static void SetupAbility(CreatureObject source, CreatureObject target, Item ability)
        {
            // Resetting before queuing ends the turn: the bar restarts at zero, and
            // BattleTurnActive goes false so ActionBasedLoop stops giving this creature turns.
            // SetupTurn is also made ready for the next turn.
            ResetBattleTurn(source);
            AddToBattleQueue(new BattleAction(source, target, (ItemAbility)ability));
        }

        private static void AddToBattleQueue(BattleAction battleAction)
        {
            // Damage actions are flagged so that CheckBattleQueue plays the attack animation and
            // waits for it; other abilities run without one.
            if (battleAction.Ability.AbilityType == ItemAbility.SkillTypes.Damage)
            {
                battleAction.CheckForAnimationCompletion = true;
                battleAction.DeployAnimation = true;
                BattleQueue.Add(battleAction);
            }
            else
            {
                BattleQueue.Add(battleAction);
            }
        }

        private static void DeployAttackAnimation(BattleAction battleAction)
        {
            battleAction.Source.AttackAnimation();
            TelleraGenerators.SoundEffectGenerator.PlaySwingSoundEffect();
            battleAction.DeployAnimation = false;
        }

        private static void DeployAbilityFromQueue(BattleAction battleAction)
        {
            if (battleAction.Ability.AbilityType != ItemAbility.SkillTypes.Damage)
            {
                battleAction.Source.PlayCry();
            }

            UseAbility(battleAction.Source, battleAction.Target, battleAction.Ability);
            // CheckBattleQueue returns straight after calling this, so its foreach does not
            // continue over the changed list.
            BattleQueue.Remove(battleAction);
        }

        /// <summary>
        /// Handles at most one action per call. An action whose source is dead is skipped and stays
        /// queued. A damage action takes two steps: one call plays its animation and returns, and
        /// later calls pass over it, letting actions behind it run, until the source's
        /// AnimationLoopComplete is true.
        /// </summary>
        private static void CheckBattleQueue()
        {
            if (!BattleQueue.Any())
            {
                return;
            }

            foreach (var battleAction in BattleQueue)
            {
                if (battleAction.Source.IsDead)
                {
                    continue;
                }

                if (battleAction.CheckForAnimationCompletion)
                {
                    if (battleAction.DeployAnimation)
                    {
                        DeployAttackAnimation(battleAction);
                        return;
                    }

                    if (!battleAction.Source.AnimationLoopComplete)
                    {
                        continue;
                    }

                    DeployAbilityFromQueue(battleAction);
                    return;
                }
                DeployAbilityFromQueue(battleAction);
                return;
            }
        }

        /// <summary>
        /// After a computer creature's damage ability is used, DataManager.SaveFile is called.
        /// </summary>
        private static void UseAbility(CreatureObject source, CreatureObject target, ItemAbility ability)
        {
            ability.UseSkill(source, target);
            if (!source.IsUserCreature && ability.AbilityType == ItemAbility.SkillTypes.Damage)
            {
                DataManager.SaveFile();
            }
        }

        public static void TickBattleTimer()
        {
            if (!BattleActive)
            {
                return;
            }

            foreach (var creature in BattleParticipants)
            {
                if (creature.BattleTurnActive)
                {
                    continue;
                }

                if (GetTurnBarPercentage(creature) < 1)
                {
                    creature.BattleTurnTick += BattleTickIncrement;
                }
                else
                {
                    creature.BattleTurnActive = true;
                }
            }
        }

        public static float GetTurnBarPercentage(CreatureObject creature)
        {
            // The float cast avoids integer division, so a tick of 52 on a bar of 100 gives 0.52
            // rather than 0. Overshoot is clamped so the bar reads full.
            var percent = creature.BattleTurnTick / (float)creature.BattleTurnBarSize;
            if (percent > 1)
            {
                percent = 1;
            }
            return percent;
        }

        /// <summary>
        /// Replaces any previous participants and resets each creature. The user's creature then
        /// starts at a random tick between 0 and its bar size, while the others start empty.
        /// </summary>
        public static void SetBattleParticipants(List<CreatureObject> creatures)
        {
            BattleParticipants.Clear();

            foreach (var creature in creatures)
            {
                ResetBattleTurn(creature);
                if (creature.IsUserCreature)
                {
                    creature.BattleTurnTick = RandomNumberCalculator.RandomNext(0, creature.BattleTurnBarSize);
                }
                else
                {
                    creature.BattleTurnTick = 0;
                }
                BattleParticipants.Add(creature);
            }
        }

        public static void ResolveBattle(TelleraMainGame game)
        {
            BattleActive = false;
            game.DisableButtons = false;
            foreach (var participant in BattleParticipants)
            {
                participant.Notifications.ClearNotifications();
            }
            BattleParticipants.Clear();
            BattleQueue.Clear();
        }

        public static void ActionBasedLoop(TelleraMainGame game, MenuBattle menu, CreatureObject creature, CreatureObject enemy)
        {
            if (!BattleActive)
            {
                return;
            }
            // Disabling first means the buttons end up enabled only in a call where a living user
            // creature has an active turn.
            menu.DisableButtons();

            foreach (var participant in BattleParticipants)
            {
                if (!participant.BattleTurnActive || participant.IsDead)
                {
                    continue;
                }
                //Set the buttons to be viewable if it is the player's turn in battle.
                if (participant.IsUserCreature)
                {
                    menu.EnableButtons();
                }

                BattleTurn(game, participant);
            }
            game.DisableButtons = BattleQueue.Any();

            if (menu.EscapeButton.ActionComplete)
            {
                ConfirmExitPrompt = true;
            }

            if (menu.BagButton.ActionComplete)
            {
                ShowBagContents = true;
            }

            CheckBattleQueue();
        }

        public static void ResetBattleTurn(CreatureObject creature)
        {
            creature.BattleTurnTick = 0;
            creature.BattleTurnActive = false;
            creature.SetupTurn = true;
        }
    }
}
