/*
 * Ability item that a creature uses in combat: UseSkill rolls a hit from the skill's hit chance
 * and the two creatures' level, accuracy and speed, then a crit from luck, and hands a crit
 * multiplier to every component it holds. The component list is the ability's whole behaviour;
 * AbilityType, AbilityActive, AtMaxStacks and the buff check are all derived by scanning it. Each
 * Update also shows or removes a pulsing yellow shine while a positive stat-alteration component
 * is active, and reloads the icon when it is missing or disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    public class ItemAbility : Item
    {
        //CONST DATA
        private const string TextureNameConst = "SkillButton";
        private const int HitPoolMax = 100;
        private const int CritPoolMax = 100;

        //DECORATOR DATA
        private readonly SpriteObject _activatedBuffShine;
        private bool _buffActive;
        private const float BuffScale = 0.85f;

        public readonly string AbilityIconKey;

        public enum SkillTypes
        {
            Damage,
            Buff
        }

        private readonly List<AbilityComponent> _abilityComponents;
        private readonly float _hitChance;

        public CreatureObject.EquipmentSlot EquippedSlot;
        public int ChanceOfCritModifier;

        /// <summary>
        /// Every ability uses the SkillButton texture, Common rarity and the Ability type; the
        /// component list is stored as passed, so AddSkillComponent and callers of
        /// GetAbilityComponents change the caller's own list.
        /// </summary>
        public ItemAbility(TelleraMainGame game, string key, string name, string abilityIconKey, string description, int goldValue, int level, float hitChance, List<AbilityComponent> skillComponents) :
            base(
                game, key, name, game.Textures[TextureNameConst], description,
                ItemRarity.Common, goldValue, ItemTypes.Ability)
        {
            Level = level;
            AbilityIconKey = abilityIconKey;
            _hitChance = hitChance;
            _abilityComponents = skillComponents;

            var texture = game.Textures["ItemDecorator"];
            // The shine is built once and reused: Update adds this same object to the game objects
            // each time a buff starts and destroys it when buffs end.
            _activatedBuffShine = new ClickableObject(game, Position, texture, GameColours.Yellow);
            _activatedBuffShine.SetScale(new Vector2(BuffScale));
            _activatedBuffShine.Pulse = true;
            _activatedBuffShine.PulseTick = 1000;
            _activatedBuffShine.PulseRate = 0.002f;
            _activatedBuffShine.LayerDepth = LayerDepth + 0.0008f;
        }

        public SkillTypes AbilityType
        {
            // Damage if any component is exactly a DamageAbilityComponent, DrainAbilityComponent
            // or SizzleAttackAbilityComponent, or exactly a StatAlterationAbilityComponent with a
            // negative stat value; otherwise Buff, including for an empty list. GetType equality
            // does not match subclasses, unlike the is test in CheckForActiveBuffs.
            get
            {
                foreach (var component in _abilityComponents)
                {
                    if (component.GetType() == typeof(DamageAbilityComponent))
                        return SkillTypes.Damage;
                    if (component.GetType() == typeof(DrainAbilityComponent))
                        return SkillTypes.Damage;
                    if (component.GetType() == typeof(SizzleAttackAbilityComponent))
                        return SkillTypes.Damage;
                    if (component.GetType() == typeof(StatAlterationAbilityComponent))
                    {
                        foreach (var statComponents in component.StatDictionary)
                        {
                            if (statComponents.Value < 0)
                                return SkillTypes.Damage;
                        }
                    }
                }
                return SkillTypes.Buff;
            }
        }

        public bool AbilityActive => _abilityComponents.Any(component => component.CheckIfComponentIsActive());

        /// <summary>
        /// True as soon as any single component's stack count equals its limit, not only when all
        /// do.
        /// </summary>
        public bool AtMaxStacks => _abilityComponents.Any(component => component.Stacks == component.StackLimit);

        public Texture2D GetAbilityIcon()
        {
            return ContentLoader.GetAbilityIconTexture(TelleraGame, AbilityIconKey);
        }

        public List<AbilityComponent> GetAbilityComponents()
        {
            return _abilityComponents;
        }

        public void ResolveActiveSkillComponents(CreatureObject source, CreatureObject target)
        {
            // Only components whose ComponentActive flag is already set are resolved; the rest are
            // skipped.
            foreach (var skillComponent in _abilityComponents.Where(skillComponent => skillComponent.ComponentActive))
            {
                skillComponent.ResolveComponent(source, target);
            }
        }

        public void AddSkillComponent(AbilityComponent skillComponent)
        {
            _abilityComponents.Add(skillComponent);
        }

        /// <summary>
        /// hitChance is a fraction scaled to a 0-100 figure; at or above 100 the skill hits with no
        /// roll. Otherwise each level of advantage adds one point and each point of accuracy over
        /// the target's speed adds five. Example: 0.9 gives 90; level 12 against 10 adds 2;
        /// accuracy 3 against speed 4 subtracts 5; chance 87, so it hits when the RandomNext(1,
        /// 101) roll is 87 or less.
        /// </summary>
        public static bool SkillHits(CreatureObject source, CreatureObject target, float hitChance)
        {
            hitChance *= 100;
            if (hitChance >= 100)
                return true;

            float baseChance = hitChance;
            var targetSpeed = target.Spd.GetValue();
            var sourceAccuracy = source.Acc.GetValue();
            var sourceLevel = source.Level;
            var targetLevel = target.Level;

            var chance = baseChance + (sourceLevel - targetLevel) + (5 * (sourceAccuracy - targetSpeed));
            return RandomNumberCalculator.RandomNext(1, 101) <= chance;
        }

        /// <summary>
        /// Base 5, plus the luck difference, plus the source's crit-chance alteration scaled by
        /// 100. Example: luck 6 against 4 with an alteration of 0.03 gives 5 + 2 + 3 = 10, so a
        /// roll of 10 or less crits.
        /// </summary>
        public static bool SkillCrits(CreatureObject source, CreatureObject target)
        {
            var hitCheck = RandomNumberCalculator.RandomNext(1, 101);

            var comparator = 5 + (source.Luk.GetValue() - target.Luk.GetValue()) + source.CritChanceAlterationValue * 100;
            return comparator >= hitCheck;
        }

        public void UseSkill(CreatureObject source, CreatureObject target)
        {
            var isHit = SkillHits(source, target, _hitChance);
            // A miss shows the notification and returns before any component is applied.
            if (!isHit)
            {
                target.Notifications.ShowStatChange("Miss!");
                return;
            }
            float critValue = 1.0f;
            if (SkillCrits(source, target))
            {
                var sourceLevel = source.Level;
                // The multiplier rises with level from 1.0 at level 0 toward 2.0: at level 10 it
                // is 25 / 15, about 1.67, before the crit-damage alteration multiplies it.
                critValue = (2f * sourceLevel + 5) / (sourceLevel + 5);
                critValue *= source.CritDamageAlterationValue;
            }
            foreach (var component in _abilityComponents)
            {
                component.ApplyComponent(source, target, critValue);
            }
        }

        /// <summary>
        /// Runs the two-argument CheckIfComponentIsActive on every component against this source
        /// and target, with no early exit.
        /// </summary>
        public void CheckForActiveSkills(CreatureObject source, CreatureObject target)
        {
            foreach (var component in _abilityComponents)
            {
                component.CheckIfComponentIsActive(source, target);
            }
        }

        /// <summary>
        /// True when an active component that is, or derives from, StatAlterationAbilityComponent
        /// has at least one positive stat value; negative values alone do not count.
        /// </summary>
        private bool CheckForActiveBuffs()
        {
            foreach (var component in _abilityComponents)
            {
                if (component is StatAlterationAbilityComponent && component.ComponentActive)
                {
                    foreach (var stat in component.StatDictionary)
                    {
                        if (stat.Value > 0) return true;
                    }
                }
            }
            return false;
        }

        public override void Update(GameTime gameTime)
        {
            // Two-state switch on _buffActive: while off, a buff starting moves the shine to the
            // item's current position and depth, plays its explode effect and adds it to the game
            // objects; while on, the shine copies Selected and is destroyed once no buff remains.
            if (!_buffActive)
            {
                _buffActive = CheckForActiveBuffs();
                if (_buffActive)
                {
                    _activatedBuffShine.SetPosition(Position);
                    _activatedBuffShine.LayerDepth = LayerDepth + 0.001f;
                    _activatedBuffShine.ExplodeObject();
                    TelleraGame.GameObjects.Add(_activatedBuffShine);
                }
            }
            else
            {
                _buffActive = CheckForActiveBuffs();
                _activatedBuffShine.Selected = Selected;
                if (!_buffActive)
                {
                    _activatedBuffShine.DestroyObject();
                }
            }

            if (SpriteIcon == null)
            {
                SpriteIcon = ContentLoader.GetAbilityIconTexture(TelleraGame, AbilityIconKey);
            }
            else if (SpriteIcon.IsDisposed)
            {
                SpriteIcon = ContentLoader.GetAbilityIconTexture(TelleraGame, AbilityIconKey);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }
    }
}
