/*
 * Models one creature that serves both as the player's pet and as a battle combatant. Care, combat
 * and turn values all live in the keyed Stats dictionary, which the typed properties and condition
 * flags read. Experience runs through AddXp, which raises stats, heals, sends notifications and
 * then learns or regenerates abilities. For the creature held in DataManager.Creature, low levels
 * swap in egg or foetus art, name, icon and cry. AttackAnimation and KnockBack set flags that
 * Update later clears, returning the creature to idle and to its anchor position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
	public class CreatureObject : NpcObject
	{
		/// <summary>
		/// The two Back modes count as back-facing for AnimatedBack, which flips and enlarges
		/// knockback.
		/// </summary>
		public enum AnimationModes
		{
			BackIdle,
			BackAttack,
			Dead,
			FrontIdle,
			FrontAttack
		}

		public enum Archetypes
		{
			Weak,
			Scrapper,
			Apprentice,
			Average,
			Fighter,
			Mage,
			Tank,
			Rogue,
			Bruiser,
			Warlock,
			Spellturner,
			Archer,
			Battlemage,
			Berserker,
			Paladin,
			Warrior,
			Knight,
			Sorceror,
			Paragon,
			Swordmaster,
			Archmage
		}

		/// <summary>
		/// One value is rolled by StatManager.GenerateDemenor in the constructor.
		/// </summary>
		public enum Demenors
		{
			Dumb,
			Eager,
			Bold,
			Tough,
			Savant
		}

		/// <summary>
		/// Slots map from indexes 0 to 2 through IndexToEquipmentSlot, and their enum names are the
		/// dictionary keys GetEquippedAbilities returns.
		/// </summary>
		public enum EquipmentSlot
		{
			One,
			Two,
			Three
		}

		public enum Status
		{
			Normal,
			Sick
		}

		private string _species;

		private CreatureBuff _attachedBuffObject;

		public CreatureNotifications Notifications;

		private readonly List<ItemAbility> _abilityPool;

		/// <summary>
		/// Adult-stage frame sizes and grid counts, filled from the constructor's frameDictionary
		/// and used whenever the egg or foetus art is not chosen.
		/// </summary>
		private readonly Point _frameSizeIdle;
		private readonly Point _frameNumberIdle;
		private readonly Point _frameSizeAttack;
		private readonly Point _frameNumberAttack;
		private readonly Point _frameSizeBackIdle;
		private readonly Point _frameNumberBackIdle;
		private readonly Point _frameSizeBackAttack;
		private readonly Point _frameNumberBackAttack;
		private readonly Point _frameSizeDead;
		private readonly Point _frameNumberDead;

		/// <summary>
		/// The egg sheet has one frame, and its attack modes reuse these idle sizes.
		/// </summary>
		private readonly Point _eggFrameSizeFrontIdle = new Point(91, 140);
		private readonly Point _eggFrameNumberFrontIdle = new Point(1, 1);
		private readonly Point _eggFrameSizeBackIdle = new Point(192, 250);
		private readonly Point _eggFrameNumberBackIdle = new Point(1, 1);
		private readonly Point _eggDeadSize = new Point(312, 140);

		private readonly Point _foetusFrameSizeFrontIdle = new Point(165, 165);
		private readonly Point _foetusFrameNumberFrontIdle = new Point(3, 6);
		private readonly Point _foetusFrameSizeFrontAttack = new Point(238, 205);
		private readonly Point _foetusFrameNumberFrontAttack = new Point(3, 2);
		private readonly Point _foetusFrameSizeBackIdle = new Point(250, 250);
		private readonly Point _foetusFrameNumberBackIdle = new Point(3, 6);
		private readonly Point _foetusFrameSizeBackAttack = new Point(370, 390);
		private readonly Point _foetusFrameNumberBackAttack = new Point(3, 3);
		private readonly Point _foetusDeadSize = new Point(303, 250);

		/// <summary>
		/// Set by AttackAnimation and cleared in Update once the attack loop finishes, so the
		/// creature drops back to idle exactly once.
		/// </summary>
		private bool _checkForAnimationLoopCompletion;
		/// <summary>
		/// Set by KnockBack; while true, Update adds frame time to _knockBackTimer until
		/// KnockBackTimeMilliseconds passes and the position is reset.
		/// </summary>
		private bool _knockBackActive;
		private int _knockBackTimer;
		private const int KnockBackTimeMilliseconds = 400;

		public AnimationModes AnimationMode { get; private set; }
		public bool AnimatedBack
		{
			get
			{
				return AnimationMode == AnimationModes.BackAttack || AnimationMode == AnimationModes.BackIdle;
			}
		}

		const byte InventorySpace = 27;

		const string DefaultName = "Grumple";
		const byte HoursForBuffToExpire = 24;
		const string EggName = "Egg";
		const string FoetusName = "Foetus";

		public const string EggKey = "egg";
		public const string FoetusKey = "foetus";

		public string Key;

		/// <summary>
		/// Only the user's creature reports a stage name: "Egg" at egg levels, "Foetus" at foetus
		/// levels and the stored species after that. GetActualSpecies always returns the stored
		/// value.
		/// </summary>
		public string Species
		{
			get
			{
				if (!IsUserCreature)
				{
					return _species;
				}

				if (IsEgg)
				{
					return EggName;
				}

				return IsFoetus ? FoetusName : _species;
			}
			set
			{
				_species = value;
			}
		} 

		public Archetypes Archetype;
		public Demenors Demenor;
		/// <summary>
		/// Writes above StatManager.MaxXp are clamped to it, so adding XP past the cap keeps Xp at
		/// MaxXp.
		/// </summary>
		public int Xp
		{
			get { return _xp; }
			set
			{
				_xp = value;
				if (_xp > StatManager.MaxXp)
				{
					_xp = StatManager.MaxXp;
				}
			}
		}

		public SoundEffect Cry { get; private set; }

		public float CreatureCentre = 1f;
		public Vector2 CreatureIdlePositionAlteration = Vector2.Zero;
		public float CritChanceAlterationValue = 0f;
		public float CritDamageAlterationValue = 1f;
		public List<Archetypes> ArchetypePool;
		public CreatureShadowObject CreatureShadow;
		public EquipmentSlot TargetSlot;
		public bool HasGift;
		/// <summary>
		/// This is a reference comparison with the saved creature, and every egg, foetus and save
		/// branch in this class depends on it.
		/// </summary>
		public bool IsUserCreature => DataManager.Creature == this;

		/// <summary>
		/// Other creatures always get their own keyed icon; the user's creature gets the egg or
		/// foetus icon while Level is within those stage caps.
		/// </summary>
		public Texture2D Icon
		{
			get
			{
				var icon = ContentLoader.GetCreatureIcon(TelleraGame, Key);

				if (!IsUserCreature)
				{
					return icon;
				}

				if (Level <= StatManager.EggMaxLevel)
				{
					icon = ContentLoader.GetCreatureIcon(TelleraGame, EggKey);
				}
				else if (Level <= StatManager.FoetusMaxLevel)
				{
					icon = ContentLoader.GetCreatureIcon(TelleraGame, FoetusKey);
				}

				return icon;
			}
		}

		/// <summary>
		/// The setter stores an offset and the getter adds the current Position, so the
		/// notification point follows the creature as it moves.
		/// </summary>
		public Vector2 StatNotificationPosition
		{
			get { return _statNotificationPosition + Position; }
			set { _statNotificationPosition = value; }
		}

		private Vector2 _statNotificationPosition;
		private Vector2 _shadowPositionAlteration = Vector2.Zero;
		private Vector2 _bottomPositionAlteration = Vector2.Zero;

		/// <summary>
		/// Xp starts at 1, not 0, for a new creature.
		/// </summary>
		private int _xp = 1;

		public Dictionary<EquipmentSlot, ItemAbility> EquippedAbilities = new Dictionary<EquipmentSlot, ItemAbility>();

		/// <summary>
		/// Level is always derived from Xp. Setting it goes through SetXp, which resets Xp and
		/// replays AddXp, so level-up stats, healing, notifications and ability learning all run
		/// again.
		/// </summary>
		public int Level
		{
			get
			{
				return StatManager.XpToLevel(Xp);
			}
			set
			{
				SetXp(StatManager.LevelToXp(value));
			}
		}

		/// <summary>
		/// IsEgg and IsFoetus do not overlap, because foetus also requires not being an egg; above
		/// FoetusMaxLevel both are false.
		/// </summary>
		public bool IsEgg
		{
			get
			{
				return Level <= StatManager.EggMaxLevel;
			}
		}

		public bool IsFoetus
		{
			get
			{
				return !IsEgg && Level <= StatManager.FoetusMaxLevel;
			}
		}

		/// <summary>
		/// Both offsets are set by SetAnimationMode from the scaled frame size, so they change with
		/// each animation mode.
		/// </summary>
		public Vector2 ShadowPosition
		{
			get
			{
				return Position + _shadowPositionAlteration;
			}
		}

		public Vector2 BottomPosition
		{
			get
			{
				return Position + _bottomPositionAlteration;
			}
		}

		public bool IsBuffed
		{
			get
			{
				return _attachedBuffObject != null;
			}
		}

		public bool IsFull
		{
			get
			{
				return Fed.GetValue() >= Fed.MaxStatValue;
			}
		}

		/// <summary>
		/// The thresholds are fixed here: lonely at Attention 1 or less, unhappy at Happiness 2 or
		/// less, starving at Fed 1 or less, and injured below 30 percent of Hp.
		/// </summary>
		public bool IsLonely
		{
			get
			{
				return Attention.GetValue() <= 1;
			}
		}

		public bool IsDead
		{
			get
			{
				return Hp?.GetValue() <= 0;
			}
		}

		/// <summary>
		/// This reads the shared PoopManager list, so any creature reports dirty once that list
		/// reaches MaxPoops.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return PoopManager.PoopList.Count >= PoopManager.MaxPoops;
			}
		}

		public bool IsSick
		{
			get
			{
				return Sickness.GetValue() > 0;
			}
		}

		public bool IsUnhappy
		{
			get
			{
				return Happiness.GetValue() <= 2;
			}
		}

		public bool IsInjured
		{
			get
			{
				return Hp.GetPercentage() < 0.3f;
			}
		}

		public bool IsStarving
		{
			get
			{
				return Fed.GetValue() <= 1;
			}
		}

		public const string HpKey = "Hp";
		public const string StrKey = "Str";
		public const string MagKey = "Mag";
		public const string DefKey = "Def";
		public const string ResKey = "Res";
		public const string SpdKey = "Spd";
		public const string AccKey = "Acc";
		public const string LukKey = "Luk";
		private const string AffectionKey = "Affection";
		private const string AttentionKey = "Attention";
		private const string DisciplineKey = "Discipline";
		private const string FedKey = "Fed";
		private const string HappinessKey = "Hapiness";
		private const string HygineKey = "Hygine";
		private const string SicknessKey = "Sickness";

		/// <summary>
		/// Passed to the Hp stat at setup, and also the lowest value BattleTurnBarSize can return.
		/// </summary>
		private const int TurnBarBaseline = 60;

		/// <summary>
		/// Keyed by the constants above; the typed properties index it directly and throw
		/// KeyNotFoundException if a key is missing, whereas GetStat returns null.
		/// </summary>
		public Dictionary<string, CreatureStat> Stats = new Dictionary<string, CreatureStat>();
		public CreatureStat Affection { get { return Stats[AffectionKey]; } }
		public CreatureStat Attention { get { return Stats[AttentionKey]; } }
		public CreatureStat Happiness { get { return Stats[HappinessKey]; } }
		public CreatureStat Discipline { get { return Stats[DisciplineKey]; } }
		public CreatureStat Fed { get { return Stats[FedKey]; } }
		public CreatureStat Hygine { get { return Stats[HygineKey]; } }
		public CreatureStat Sickness { get { return Stats[SicknessKey]; } }
		public CreatureStat Hp { get { return Stats[HpKey]; } }
		public CreatureStat Str { get { return Stats[StrKey]; } }
		public CreatureStat Mag { get { return Stats[MagKey]; } }
		public CreatureStat Def { get { return Stats[DefKey]; } }
		public CreatureStat Res { get { return Stats[ResKey]; } }
		public CreatureStat Spd { get { return Stats[SpdKey]; } }
		public CreatureStat Acc { get { return Stats[AccKey]; } }
		public CreatureStat Luk { get { return Stats[LukKey]; } }

		public int BattleTurnTickRate = 30;
		public int BattleTurnTick = 0;
		/// <summary>
		/// Discipline is divided by 20 before it is subtracted, and the result is scaled by 160.
		/// For example, Spd 10 and Discipline 50 give (60 - 10 - 2.5) * 160 = 7600. Any result
		/// below 60 is raised to 60.
		/// </summary>
		public int BattleTurnBarSize
		{
			get
			{
				var turnSize = Convert.ToInt32((TurnBarBaseline - Spd.GetValue() - Discipline.GetValue() / 20f) * 160f);

				if (turnSize < TurnBarBaseline)
				{
					turnSize = TurnBarBaseline;
				}

				return turnSize;
			}
		}

		public bool SetupTurn = true;

		public bool BattleTurnActive = false;

		public bool IsAttacking => AnimationMode == AnimationModes.BackAttack || AnimationMode == AnimationModes.FrontAttack;

		public bool CheckForAnimationCompletion;

		/// <summary>
		/// frameDictionary must hold all ten frame keys read below, or the indexer throws. The
		/// stats must exist before the cry is set up, because SetupCreatureCry reads Level, which
		/// needs Xp.
		/// </summary>
		public CreatureObject(TelleraMainGame game, string key, string species, Archetypes archetype, List<Archetypes> archetypePool, List<ItemAbility> abilityPool, IReadOnlyDictionary<string, Point> frameDictionary)
			: base(game)
		{
			LayerDepth = 0.9f;
			StatNotificationPosition = new Vector2(0, -75);
			Key = key;

			Species = species;

			BounceLeft = true;
			Archetype = archetype;

			Demenor = StatManager.GenerateDemenor();

			ArchetypePool = archetypePool;
			_abilityPool = abilityPool;
			MaxInventorySpace = InventorySpace;

			SetupCreatureStats();
			SetupCreatureCry();

			Name = DefaultName;

			_frameSizeIdle = frameDictionary["frameSizeIdle"];
			_frameNumberIdle = frameDictionary["frameNumberIdle"];
			_frameSizeAttack = frameDictionary["frameSizeAttack"];
			_frameNumberAttack = frameDictionary["frameNumberAttack"];
			_frameSizeBackIdle = frameDictionary["frameSizeBackIdle"];
			_frameNumberBackIdle = frameDictionary["frameNumberBackIdle"];
			_frameSizeBackAttack = frameDictionary["frameSizeBackAttack"];
			_frameNumberBackAttack = frameDictionary["frameNumberBackAttack"];
			_frameSizeDead = frameDictionary["frameSizeDead"];
			_frameNumberDead = frameDictionary["frameNumberDead"];
			Notifications = new CreatureNotifications(game, this);
		}

		/// <summary>
		/// The stats are added first, then Discipline, Fed, Attention and Affection get their
		/// starting values, and StatManager.SetupStats runs last on the fully populated dictionary.
		/// </summary>
		private void SetupCreatureStats()
		{
			Stats.Add(HpKey, new SetValueStat(CreatureStat.StatTypes.Hp, this, 0, TurnBarBaseline));
			Stats.Add(StrKey, new CreatureStat(CreatureStat.StatTypes.Str));
			Stats.Add(MagKey, new CreatureStat(CreatureStat.StatTypes.Mag));
			Stats.Add(DefKey, new CreatureStat(CreatureStat.StatTypes.Def));
			Stats.Add(ResKey, new CreatureStat(CreatureStat.StatTypes.Res));
			Stats.Add(SpdKey, new CreatureStat(CreatureStat.StatTypes.Spd));
			Stats.Add(AccKey, new CreatureStat(CreatureStat.StatTypes.Acc));
			Stats.Add(LukKey, new CreatureStat(CreatureStat.StatTypes.Luk));
			Stats.Add(AffectionKey, new SetValueStat(CreatureStat.StatTypes.Affection, this, 0, 100));
			Stats.Add(AttentionKey, new AttentionStat(this));
			Stats.Add(DisciplineKey, new SetValueStat(CreatureStat.StatTypes.Discipline, this, 0, 100));
			Stats.Add(HappinessKey, new HappinessStat(this));
			Stats.Add(FedKey, new FedStat(this));
			Stats.Add(HygineKey, new HygineStat(this));
			Stats.Add(SicknessKey, new SicknessStat(this));

			Discipline.UpdateStat(50);
			Fed.UpdateStat(5);
			Attention.UpdateStat(5);
			Affection.UpdateStat(0);

			StatManager.SetupStats(this);
		}

		public CreatureStat GetStat(string key)
		{
			return !Stats.ContainsKey(key) ? null : Stats[key];
		}

		public string GetActualSpecies()
		{
			return _species;
		}

		/// <summary>
		/// Removes the creature from the game's object list, then unloads the shared creature
		/// content through ContentLoader.
		/// </summary>
		public void DestroyCreature()
		{
			TelleraGame.RemoveObject(this);
			ContentLoader.UnloadCreatures(TelleraGame);
		}

		/// <summary>
		/// The old buff is disabled first so that its effects are removed before the new buff's
		/// EnableBuff runs; attaching null simply clears the current buff.
		/// </summary>
		public void AttachBuff(CreatureBuff buffObject)
		{
			DisableBuff();
			_attachedBuffObject = buffObject;
			EnableBuff();
		}

		public void EnableBuff()
		{
			_attachedBuffObject?.EnableBuff(this);
		}

		public void DisableBuff()
		{
			if (_attachedBuffObject == null)
			{
				return;
			}

			_attachedBuffObject.DisableBuff(this);
			_attachedBuffObject = null;
		}

		public CreatureBuff GetBuff()
		{
			return _attachedBuffObject;
		}

		/// <summary>
		/// A buff lasts HoursForBuffToExpire from its TimeActivated. One activated at 10:00 is
		/// removed at any check from 10:00 the next day onward, because only an earlier time
		/// returns early, and the removal posts a "Buff Expired!" alert.
		/// </summary>
		public void CheckBuff(DateTime timeNow)
		{
			if (_attachedBuffObject == null)
			{
				return;
			}

			DateTime buffExpire = _attachedBuffObject.TimeActivated.AddHours(HoursForBuffToExpire);

			if (timeNow < buffExpire)
			{
				return;
			}

			DisableBuff();

			var alertBox = new AlertBoxSingle(TelleraGame, "Buff Expired!");
			alertBox.ShowCreatureIcon(this);

			NotificationManager.AddNotification(alertBox);
		}

		public void FullyHeal()
		{
			Hp.UpdateStat(Hp.MaxStatValue);
		}
		/// <summary>
		/// Starts from the keyed cry. The user's creature gets the foetus or egg cry while at that
		/// stage, so this must be called again after a stage change to pick up the new sound.
		/// </summary>
		public void SetupCreatureCry()
		{
			var cry = ContentLoader.GetCreatureCry(TelleraGame, Key);

			if (IsUserCreature)
			{
				if (IsFoetus)
				{
					cry = ContentLoader.GetCreatureCry(TelleraGame, FoetusKey);
				}
				else if (IsEgg)
				{
					cry = ContentLoader.GetCreatureCry(TelleraGame, EggKey);
				}
			}
			Cry = cry;
		}

		/// <summary>
		/// The pitch is randomised between -0.3 and 0.3 at full volume and centre pan, so repeated
		/// cries vary slightly.
		/// </summary>
		public void PlayCry()
		{
			const float min = -0.3f;
			const float max = 0.3f;
			float pitch = RandomNumberCalculator.RandomNext(min, max);
			Cry.Play(1, pitch, 0);
		}

		/// <summary>
		/// The pitch range of 0.7 to 1 makes this cry clearly higher than PlayCry.
		/// </summary>
		public void PlayUnhappyCry()
		{
			const float min = 0.7f;
			const float max = 1;
			float pitch = RandomNumberCalculator.RandomNext(min, max);
			Cry.Play(1, pitch, 0);
		}

		/// <summary>
		/// InitialPosition is the anchor that KnockBack and ResetPosition measure from, so it must
		/// be set here before any hit is shown.
		/// </summary>
		public void SetupCreaturePosition(Vector2 position)
		{
			InitialPosition = position;
			SetPosition(position);
			CreatureShadow?.SetPosition(position);
		}

		/// <summary>
		/// An idle facing maps to the attack in that facing, and any other mode falls back to
		/// FrontAttack. The flag lets Update call IdleAnimation once the attack loop completes.
		/// </summary>
		public void AttackAnimation()
		{
			switch (AnimationMode)
			{
				case AnimationModes.BackIdle:
					SetCreatureAnimation(AnimationModes.BackAttack, false);
					break;
				case AnimationModes.FrontIdle:
					SetCreatureAnimation(AnimationModes.FrontAttack, false);
					break;
				default:
					SetCreatureAnimation(AnimationModes.FrontAttack, false);
					break;
			}

			_checkForAnimationLoopCompletion = true;
		}

		/// <summary>
		/// Each attack mode returns to idle in its own facing, and Dead or an idle mode becomes
		/// FrontIdle.
		/// </summary>
		public void IdleAnimation()
		{
			switch (AnimationMode)
			{
				case AnimationModes.BackAttack:
					SetCreatureAnimation(AnimationModes.BackIdle, false);
					break;
				case AnimationModes.FrontAttack:
					SetCreatureAnimation(AnimationModes.FrontIdle, false);
					break;
				default:
					SetCreatureAnimation(AnimationModes.FrontIdle, false);
					break;
			}
		}

		/// <summary>
		/// Stores the mode, loads the matching frame sizes and texture, then restarts the animation
		/// from its start.
		/// </summary>
		public void SetCreatureAnimation(AnimationModes mode, bool randomInitialFrame)
		{
			AnimationMode = mode;

			SetAnimationMode(mode);
			ResetAnimation(false);
		}

		private void SetAnimationMode(AnimationModes mode)
		{
			var species = Key;
			// The user's creature shows the previous stage's art until
			// DataManager.ShownLvlUpAnimation becomes true. At foetus levels it stays an egg, and
			// at adult levels it stays a foetus; AddXp clears that flag when an evolve threshold
			// is crossed.
			if (IsUserCreature)
			{
				if (IsEgg)
				{
					species = EggKey;
				}
				else if (IsFoetus)
				{
					species = !DataManager.ShownLvlUpAnimation ? EggKey : FoetusKey;
				}
				else if (!DataManager.ShownLvlUpAnimation)
				{
					species = FoetusKey;
				}
			}

			switch (mode)
			{
				case AnimationModes.FrontIdle:
					switch (species)
					{
						case EggKey:
							FrameSize = _eggFrameSizeFrontIdle;
							FrameNumber = _eggFrameNumberFrontIdle;
							break;
						case FoetusKey:
							FrameSize = _foetusFrameSizeFrontIdle;
							FrameNumber = _foetusFrameNumberFrontIdle;
							break;
						default:
							FrameSize = _frameSizeIdle;
							FrameNumber = _frameNumberIdle;
							break;
					}

					// The texture is looked up by the stage key or species key plus the mode name,
					// so each stage needs a sheet per mode.
					SpriteTexture = ContentLoader.GetCreatureTexture(TelleraGame, species, "FrontIdle");

					// For example, a scaled frame of 200 by 300 gives a bottom offset of (-100,
					// 300) and a shadow offset of (-100, 285), with the shadow lifted by a
					// twentieth of the height. Adult species then multiply the shadow X by
					// CreatureCentre.
					StatNotificationPosition = new Vector2(-FrameSizeWithScale.X / 2f, FrameSizeWithScale.Y / 2f);
					// Front modes anchor the origin at the frame's top-right, which is why the
					// offsets above use negative X.
					Origin = new Vector2(FrameSize.X, 0f);
					_bottomPositionAlteration = new Vector2(-FrameSizeWithScale.X / 2f, FrameSizeWithScale.Y);
					_shadowPositionAlteration = new Vector2(-FrameSizeWithScale.X / 2f, FrameSizeWithScale.Y);
					_shadowPositionAlteration.Y -= FrameSizeWithScale.Y / 20f;
					if (species != EggKey && species != FoetusKey)
					{
						_shadowPositionAlteration.X *= CreatureCentre;
					}
					break;
				case AnimationModes.FrontAttack:
					switch (species)
					{
						case EggKey:
							FrameSize = _eggFrameSizeFrontIdle;
							FrameNumber = _eggFrameNumberFrontIdle;
							break;
						case FoetusKey:
							FrameSize = _foetusFrameSizeFrontAttack;
							FrameNumber = _foetusFrameNumberFrontAttack;
							break;
						default:
							FrameSize = _frameSizeAttack;
							FrameNumber = _frameNumberAttack;
							break;
					}

					SpriteTexture = ContentLoader.GetCreatureTexture(TelleraGame, species, "FrontAttack");
					Origin = new Vector2(FrameSize.X, 0f);
					break;
				case AnimationModes.BackIdle:
					switch (species)
					{
						case EggKey:
							FrameSize = _eggFrameSizeBackIdle;
							FrameNumber = _eggFrameNumberBackIdle;
							break;
						case FoetusKey:
							FrameSize = _foetusFrameSizeBackIdle;
							FrameNumber = _foetusFrameNumberBackIdle;
							break;
						default:
							FrameSize = _frameSizeBackIdle;
							FrameNumber = _frameNumberBackIdle;
							break;
					}

					SpriteTexture = ContentLoader.GetCreatureTexture(TelleraGame, species, "BackIdle");
					// Back-facing art turns off the left bounce that the constructor enables.
					BounceLeft = false;

					StatNotificationPosition = new Vector2(FrameSize.X * Scale.X / 2f, -(FrameSize.Y * Scale.Y) / 2f);
					// Back modes anchor the origin at the bottom-left, the reverse of the front
					// modes.
					Origin = new Vector2(0f, FrameSize.Y);
					break;
				case AnimationModes.BackAttack:
					switch (species)
					{
						case EggKey:
							FrameSize = _eggFrameSizeBackIdle;
							FrameNumber = _eggFrameNumberBackIdle;
							break;
						case FoetusKey:
							FrameSize = _foetusFrameSizeBackAttack;
							FrameNumber = _foetusFrameNumberBackAttack;
							break;
						default:
							FrameSize = _frameSizeBackAttack;
							FrameNumber = _frameNumberBackAttack;
							break;
					}

					SpriteTexture = ContentLoader.GetCreatureTexture(TelleraGame, species, "BackAttack");

					Origin = new Vector2(0f, FrameSize.Y);
					break;
				// Dead sets only the bottom offset; the shadow and notification offsets keep their
				// values from the previous mode.
				case AnimationModes.Dead:
					switch (species)
					{
						case EggKey:
							FrameSize = _eggDeadSize;
							break;
						case FoetusKey:
							FrameSize = _foetusDeadSize;
							break;
						default:
							FrameSize = _frameSizeDead;
							break;
					}
					// Every stage shares the adult dead frame count, while the frame size still
					// differs by stage.
					FrameNumber = _frameNumberDead;

					SpriteTexture = ContentLoader.GetCreatureTexture(TelleraGame, species, "Dead");

					_bottomPositionAlteration = new Vector2(-FrameSizeWithScale.X / 2f, FrameSizeWithScale.Y);
					Origin = new Vector2(FrameSize.X, 0f);

					break;
			}
		}

		/// <summary>
		/// The stat colour is applied only when the sprite is currently at ColourTarget, so an
		/// active tint is not overwritten.
		/// </summary>
		public void UpdateCreatureColour(string targetStat)
		{
			if (SpriteColour == ColourTarget)
			{
				SpriteColour = StatManager.GetStatAssociatedColour(targetStat);
			}
		}

		/// <summary>
		/// The inventory must be filled first, because equipping draws from ItemInventory.
		/// </summary>
		public void GenerateCreatureAbilities()
		{
			GenerateInventoryFromAbilityPool(_abilityPool);
			GenerateEquippedAbilities(ItemInventory);
		}

		/// <summary>
		/// This adds every pool ability at or below the current level; AddItemToInventory skips any
		/// already held.
		/// </summary>
		private void GenerateInventoryFromAbilityPool(List<ItemAbility> abilityPool)
		{
			foreach (ItemAbility ability in abilityPool)
			{
				if (Level >= ability.Level)
				{
					AddItemToInventory(ability);
				}
			}
		}

		/// <summary>
		/// Any index outside 0 to 2 maps to slot One.
		/// </summary>
		public static EquipmentSlot IndexToEquipmentSlot(int index)
		{
			switch (index)
			{
				case 0:
					return EquipmentSlot.One;
				case 1:
					return EquipmentSlot.Two;
				case 2:
					return EquipmentSlot.Three;
				default:
					return EquipmentSlot.One;
			}
		}

		private void GenerateEquippedAbilities(List<Item> abilityInventory)
		{
			// Abilities are sorted highest level first. The first one that has a
			// DamageAbilityComponent goes into slot One; the fill loop below skips every equipped
			// ability, so it cannot pick that one again.
			var highestAbilityLevel = abilityInventory.OrderByDescending(o => o.Level).ToList();

			for (int i = 0; i < highestAbilityLevel.Count; i++)
			{
				bool foundDamageComponent = false;

				// Items that are not ItemAbility are skipped in this pass.
				var ability = highestAbilityLevel[i] as ItemAbility;
				if (ability != null)
				{
					foreach (AbilityComponent component in ability.GetAbilityComponents())
					{
						// This is an exact type match, so a subclass of DamageAbilityComponent
						// does not count as a damage ability here.
						if (component.GetType() == typeof(DamageAbilityComponent))
						{
							foundDamageComponent = true;
						}
					}

					if (foundDamageComponent)
					{
						Equip(IndexToEquipmentSlot(0), ability);
						break;
					}
				}
			}

			// The loop index picks the slot, and the entries left in the sorted list that are not
			// equipped yet fill the free slots in order, so a second run puts no ability in two
			// slots. Once the damage ability is in slot One, the loop starts at 1 and takes list
			// entries 0 and 1 for slots Two and Three.
			highestAbilityLevel.RemoveAll(IsAbilityEquipped);
			var firstFreeSlot = EquippedAbilities.Count;
			for (int i = firstFreeSlot; i < 3; i++)
			{
				if (highestAbilityLevel.Count > i - firstFreeSlot)
				{
					var skill = (ItemAbility)highestAbilityLevel[i - firstFreeSlot];

					if (skill != null)
					{
						Equip(IndexToEquipmentSlot(i), skill);
					}
				}
			}
		}

		/// <summary>
		/// This learns the pool abilities whose level is above savedLevel and at or below the new
		/// level. Going from level 4 to 6 learns those at levels 5 and 6.
		/// </summary>
		private void AddAbilitiesOnLevelUp(int savedLevel)
		{
			foreach (ItemAbility ability in _abilityPool)
			{
				if (ability.Level > savedLevel && ability.Level <= Level)
				{
					TryToLearnAbility(ability);
				}
			}
		}

		/// <summary>
		/// When EnoughSpaceInInventory fails, nothing is added and a "Bag full!" game notification
		/// appears instead.
		/// </summary>
		public void TryToLearnAbility(ItemAbility ability)
		{
			if (EnoughSpaceInInventory(ability))
			{
				LearnAbility(ability);
			}
			else
			{
				var alertBox = new AlertBoxSingle(TelleraGame, "Bag full!");
				alertBox.ShowCreatureIcon(this);

				NotificationManager.AddNotification(NotificationManager.NotifcationTypes.Game, alertBox);
			}
		}

		public void LearnAbility(ItemAbility ability)
		{
			AddItemToInventory(ability);

			if (EquippedAbilities.Count < 3)
			{
				// All three slots are listed, the occupied ones are removed, and the ability goes
				// into the first one left. With One and Three taken, it goes into Two; with all
				// three full, it is only added to the inventory.
				var equipmentSlots = new List<EquipmentSlot>() { EquipmentSlot.One, EquipmentSlot.Two, EquipmentSlot.Three };
				foreach (var pair in EquippedAbilities)
				{
					foreach (var slot in equipmentSlots.ToList())
					{
						if (pair.Key == slot)
						{
							equipmentSlots.Remove(slot);
						}
					}
				}

				Equip(equipmentSlots[0], ability);
			}

			NotificationManager.ShowVirusNotification(TelleraGame, this, ability);
		}

		/// <summary>
		/// The amount is ignored and a held item is not added again, so the inventory holds at most
		/// one copy of each ability.
		/// </summary>
		public override void AddItemToInventory(Item item, int ammount)
		{
			if (IsItemInInventory(item))
			{
				return;
			}
			ItemInventory.Add(item);
		}

		/// <summary>
		/// This iterates a copy, because removing from ItemInventory while enumerating it directly
		/// would throw.
		/// </summary>
		private void RemoveAbilityFromInventory(ItemAbility ability)
		{
			foreach (Item item in ItemInventory.ToList())
			{
				if (ItemMatches(ability, item))
				{
					ItemInventory.Remove(item);
				}
			}
		}

		/// <summary>
		/// The inventory is replaced with the given list; equipped slots are not touched.
		/// </summary>
		public void SetAbilityInventory(List<ItemAbility> abilityList)
		{
			ItemInventory.Clear();

			foreach (ItemAbility ability in abilityList)
			{
				ItemInventory.Add(ability);
			}
		}

		/// <summary>
		/// Keys for which GameFileAccess returns no ability are dropped without notice before the
		/// list replaces the inventory.
		/// </summary>
		public void SetAbilityInventory(List<string> abilityKeyList)
		{
			var abilityList = new List<ItemAbility>();

			foreach (var abilityKey in abilityKeyList)
			{
				var ability = GameFileAccess.GetAbility(TelleraGame, abilityKey);

				if (ability != null)
				{
					abilityList.Add(ability);
				}
			}

			SetAbilityInventory(abilityList);
		}

		/// <summary>
		/// Each ability goes back into the slot recorded in its own EquippedSlot, so the order of
		/// the list does not matter unless two share a slot.
		/// </summary>
		public void SetEquippedAbilities(List<ItemAbility> equippedList)
		{
			EquippedAbilities.Clear();
			foreach (ItemAbility ability in equippedList)
			{
				Equip(ability.EquippedSlot, ability);
			}
		}

		/// <summary>
		/// The ability leaves its slot and the inventory, and the result is saved at once.
		/// </summary>
		public void ForgetAbility(ItemAbility skill)
		{
			Unequip(skill);
			RemoveAbilityFromInventory(skill);
			DataManager.SaveFile();
		}

		public void Unequip(Item skill)
		{
			// This iterates a copy of the slot dictionary because entries are removed inside the
			// loop. Every slot whose ability matches is cleared and marked unequipped.
			foreach (var pair in EquippedAbilities.ToList())
			{
				if (ItemMatches(skill, pair.Value))
				{
					pair.Value.Equipped = false;
					EquippedAbilities.Remove(pair.Key);
				}
			}
		}

		/// <summary>
		/// EquippedSlot is written before the lookup, so the check tests the target slot. Unequip
		/// is expected to remove that slot's current entry, because Dictionary.Add throws if the
		/// key is still present.
		/// </summary>
		public void Equip(EquipmentSlot slot, ItemAbility ability)
		{
			ability.EquippedSlot = slot;

			if (EquippedAbilities.ContainsKey(ability.EquippedSlot))
			{
				Unequip(EquippedAbilities[ability.EquippedSlot]);
			}

			ability.Equipped = true;
			ability.Activated = true;
			EquippedAbilities.Add(slot, ability);
		}

		/// <summary>
		/// Matching is by Key alone, so a different instance with the same key counts as equipped.
		/// </summary>
		public bool IsAbilityEquipped(Item skill)
		{
			foreach (var pair in EquippedAbilities)
			{
				if (skill.Key == pair.Value.Key)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// This runs ResolveActiveSkillComponents for every ability the source has equipped,
		/// against the given target.
		/// </summary>
		public static void ResetAbilities(CreatureObject source, CreatureObject target)
		{
			foreach (var pair in source.EquippedAbilities)
			{
				pair.Value.ResolveActiveSkillComponents(source, target);
			}
		}

		public List<string> GetAbilityKeyList()
		{
			var abilityList = new List<string>();
			foreach (Item ability in ItemInventory)
			{
				abilityList.Add(ability.Key);
			}
			return abilityList;
		}

		/// <summary>
		/// The result maps slot names such as "Two" to ability keys.
		/// </summary>
		public Dictionary<string, string> GetEquippedAbilities()
		{
			var abilityList = new Dictionary<string, string>();
			foreach (var pair in EquippedAbilities)
			{
				abilityList.Add(pair.Key.ToString(), pair.Value.Key);
			}
			return abilityList;
		}

		/// <summary>
		/// This needs at least one equipped ability. If none is available, a random one is returned
		/// anyway; otherwise it rerolls until it picks one not at its stack limit.
		/// </summary>
		public ItemAbility SelectAbility()
		{
			int abilityNumber = RandomNumberCalculator.RandomNext(EquippedAbilities.Count);

			if (!AnyAbilityAvailable)
			{
				return EquippedAbilities.ElementAt(abilityNumber).Value;
			}

			while (EquippedAbilities.ElementAt(abilityNumber).Value.AtMaxStacks)
			{
				abilityNumber = RandomNumberCalculator.RandomNext(EquippedAbilities.Count);
			}

			return EquippedAbilities.ElementAt(abilityNumber).Value;
		}

		/// <summary>
		/// An inactive ability always counts as available; an active one counts only below its
		/// stack limit.
		/// </summary>
		public bool AnyAbilityAvailable
		{
			get
			{
				var abilityAvailableList = new List<bool>();
				foreach (var pair in EquippedAbilities)
				{
					if (pair.Value.AbilityActive)
					{
						abilityAvailableList.Add(!pair.Value.AtMaxStacks);
					}
					else
					{
						abilityAvailableList.Add(true);
					}
				}

				return abilityAvailableList.Any(x => x);
			}
		}

		/// <summary>
		/// AddXp does nothing at MaxCreatureLevel or when dead. The notification is built before Xp
		/// changes.
		/// </summary>
		public void AddXp(int i)
		{
			if (Level >= StatManager.MaxCreatureLevel)
			{
				return;
			}

			if (IsDead)
			{
				return;
			}

			var notification = NotificationManager.GenerateLevelUpNotification(TelleraGame, this);

			int savedLevel = Level;
			Xp += i;
			// Only whole levels gained count. Going from level 3 to 5 passes 2 to LevelUpStats,
			// and a gain that stays within one level returns right after the XP is stored.
			int levelDifference = Level - savedLevel;

			if (levelDifference <= 0)
			{
				return;
			}

			StatManager.LevelUpStats(this, levelDifference);
			FullyHeal();

			if (IsUserCreature)
			{
				// During battle the level-up and evolve notifications are skipped, but abilities
				// are still learned and the file is saved.
				var modeHandler = CurrentGame.CurrentGameModeHandler;
				if (modeHandler != CurrentGame.GetGameModeHandler<ModeBattle>())
				{
					NotificationManager.AddNotification(notification);

					// Crossing either evolve threshold clears ShownLvlUpAnimation, which holds
					// SetAnimationMode on the previous stage's art.
					if (StatManager.CheckForEggEvolve(savedLevel, Level))
					{
						DataManager.ShownLvlUpAnimation = false;
						NotificationManager.AddNotification(NotificationManager.GenerateEvolveEggNotification(TelleraGame));
					}
					else if (StatManager.CheckForFoetusEvolve(savedLevel, Level))
					{
						DataManager.ShownLvlUpAnimation = false;
						NotificationManager.AddNotification(NotificationManager.GenerateEvolveFoetusNotification(TelleraGame));
					}

					
				}
				AddAbilitiesOnLevelUp(savedLevel);

				DataManager.SaveFile();
			}
			else
			{
				// Other creatures rebuild their inventory and equipped slots from the pool after
				// each level gain.
				GenerateCreatureAbilities();
			}
		}
		/// <summary>
		/// Xp is zeroed and the full amount is replayed through AddXp, so the level gain is
		/// measured from level 0.
		/// </summary>
		public void SetXp(int i)
		{
			Xp = 0;
			AddXp(i);
		}

		public void TryToFeed(Item food)
		{
			if (IsDead)
			{
				var alertBox = new AlertBox(TelleraGame, "Dead telleras don't eat", "Murdered");
				alertBox.ShowCreatureIcon(DataManager.Creature);
				NotificationManager.AddNotification(alertBox);
				return;
			}

			if (IsFull)
			{
				var alertBox = new AlertBoxSingle(TelleraGame, "Full!");
				alertBox.ShowCreatureIcon(this);
				NotificationManager.AddNotification(alertBox);
				return;
			}

			// Only the first user item that matches the feed button's key and still has an amount
			// is used, because the loop returns after one feed.
			foreach (Item item in DataManager.User.GetItemInventory().Where(item => item.Key == DataManager.FeedButtonItem.Key && item.Amount > 0))
			{
				FeedCreature(item);
				return;
			}
		}

		/// <summary>
		/// This uses the item on the creature, takes it from the user's inventory, plays the saved
		/// creature's cry and counts the feed. The feed button is cleared once the item's amount
		/// reaches 0.
		/// </summary>
		private void FeedCreature(Item item)
		{
			item.UseItem(this);
			DataManager.User.RemoveItemFromInventory(item);
			DataManager.Creature.PlayCry();

			TelleraObjects.User.UserStats.TimesCreatureFed += 1;

			if (item.Amount <= 0)
			{
				DataManager.FeedButtonItem = null;
			}
		}

		/// <summary>
		/// Once HasGift is set, later calls return early. Otherwise the creature gives a gift when
		/// Affection is at least the roll, so an Affection of 40 succeeds on rolls of 40 or less.
		/// </summary>
		public void PossiblyGiveGift()
		{
			if (HasGift)
			{
				return;
			}

			var dice = RandomNumberCalculator.RandomNext(1, 101);

			if (Affection.GetValue() >= dice)
			{
				HasGift = true;
			}
		}

		public void ResetCreatureColour()
		{
			SpriteColour = ColourTarget;
		}

		/// <summary>
		/// Sickness is raised by only one step, and only from not sick.
		/// </summary>
		public void MakeSick()
		{
			if (IsSick)
			{
				return;
			}
			Sickness.IncreaseStat(1);
		}

		public void SufferFromSickness()
		{
			float percentage = DeterminePercentageOfHpToLoseToSickness();
			Hp.DecreaseStatByPercentage(percentage);
		}

		/// <summary>
		/// Hp loss by severity is 30 percent for Severe, 15 for Medium, 5 for Mild and none
		/// otherwise.
		/// </summary>
		private float DeterminePercentageOfHpToLoseToSickness()
		{
			switch (Sickness.GetSeverity())
			{
				case SicknessStat.SicknessSeverity.Severe:
					return 0.3f;
				case SicknessStat.SicknessSeverity.Medium:
					return 0.15f;
				case SicknessStat.SicknessSeverity.Mild:
					return 0.05f;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Each severity sets its tint, and anything else returns the sprite to white.
		/// </summary>
		public void UpdateVisualsForSickness()
		{
			switch (Sickness.GetSeverity())
			{
				case SicknessStat.SicknessSeverity.Severe:
					SetColour(GameColours.SevereSickness);
					break;
				case SicknessStat.SicknessSeverity.Medium:
					SetColour(GameColours.MediumSickness);
					break;
				case SicknessStat.SicknessSeverity.Mild:
					SetColour(GameColours.MildSickness);
					break;
				default:
					SetColour(Color.White);
					break;
			}
		}

		public void CheckIfSick()
		{
			if (IsSick)
			{
				return;
			}

			int dice = RandomNumberCalculator.RandomNext(1, 101);
			int chance = 1;

			// The chance starts at 1, adds 3 per poop, 10 if starving and 5 if injured. Two poops
			// plus starving give 17, so a roll of 17 or less makes the creature sick.
			chance += PoopManager.PoopList.Count * 3;

			if (IsStarving)
			{
				chance += 10;
			}

			if (IsInjured)
			{
				chance += 5;
			}

			if (dice <= chance)
			{
				MakeSick();
			}
		}

		/// <summary>
		/// This spawns 1 to 3 blood spatters from RandomNext(1, 4), and twice that on a critical
		/// hit.
		/// </summary>
		private static void ShowBloodSplatter(GameHost game, CreatureObject creature, bool crit)
		{
			int bloodLoss = RandomNumberCalculator.RandomNext(1, 4);

			if (crit)
			{
				bloodLoss *= 2;
			}

			for (int i = 0; i < bloodLoss; i++)
			{
				game.GameObjects.Add(BloodGenerator.GenerateBloodSpatter(game, creature));
			}
		}

		public static void ShowBloodExplosion(GameHost game, CreatureObject creature)
		{
			int bloodLoss = RandomNumberCalculator.RandomNext(8, 12);

			for (int i = 0; i < bloodLoss; i++)
			{
				// Each spatter gets the extra arguments FourthCircle and 3π/4 that the hit
				// spatters do not.
				game.GameObjects.Add(BloodGenerator.GenerateBloodSpatter(game, creature, -BloodGenerator.FourthCircle, (float)(3 * Math.PI / 4)));
			}
		}

		public void ShowCreatureHit(int knockBack, bool crit)
		{
			ShowBloodSplatter(TelleraGame, this, crit);
			// A random 0 to 10 from RandomNext(0, 11) is added, so the default hit of 100 pushes
			// between 100 and 110 before facing is applied.
			knockBack += RandomNumberCalculator.RandomNext(0, 11);
			KnockBack(knockBack);
			SoundEffectGenerator.PlayImpactSoundEffect();
			SoundEffectGenerator.PlayHitSoundEffect();

			if (crit)
			{
				PlayUnhappyCry();
			}
		}

		public void ShowCreatureMurder()
		{
			ShowBloodExplosion(TelleraGame, this);
		}

		public void ShowCreatureHit(bool crit)
		{
			ShowCreatureHit(100, crit);
		}

		public void ShowCreatureHit()
		{
			ShowCreatureHit(false);
		}

		/// <summary>
		/// The push is measured from InitialPosition, so repeated hits do not add up. A back-facing
		/// creature is pushed half as far again in the other direction: 101 becomes 101 + 50 = 151,
		/// then -151.
		/// </summary>
		public void KnockBack(int ammount)
		{
			if (AnimatedBack)
			{
				ammount += ammount / 2;
				ammount *= -1;
			}

			PositionTarget = InitialPosition + new Vector2(ammount, 0);

			if (CreatureShadow != null)
			{
				CreatureShadow.PositionTarget = CreatureShadow.InitialPosition + new Vector2(ammount, 0);
			}
			_knockBackActive = true;
		}
		/// <summary>
		/// The creature and its shadow are sent back to their anchors; their own update moves them
		/// there.
		/// </summary>
		private void ResetPosition()
		{
			PositionTarget = InitialPosition;

			if (CreatureShadow != null)
			{
				CreatureShadow.PositionTarget = CreatureShadow.InitialPosition;
			}
		}

		private void CheckTimerForPositionReset(GameTime gameTime)
		{
			if (!_knockBackActive)
			{
				return;
			}

			// This adds the Milliseconds part of the elapsed frame time, and the reset happens on
			// the first frame after the total passes 400.
			_knockBackTimer += gameTime.ElapsedGameTime.Milliseconds;

			if (_knockBackTimer <= KnockBackTimeMilliseconds)
			{
				return;
			}

			// Cleared, so no time past 400 ms carries into the next knockback.
			_knockBackTimer = 0;

			ResetPosition();
			_knockBackActive = false;
		}

		/// <summary>
		/// Notifications run first, then the knockback timer, then the check for a finished attack
		/// loop; base.Update runs last so it sees the new targets and animation.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			Notifications.ShowNotifications(TelleraGame, gameTime);

			if (_knockBackActive)
			{
				CheckTimerForPositionReset(gameTime);
			}

			if (_checkForAnimationLoopCompletion)
			{
				if (AnimationLoopComplete)
				{
					IdleAnimation();
					_checkForAnimationLoopCompletion = false;
				}
			}

			base.Update(gameTime);
		}
	}
}
