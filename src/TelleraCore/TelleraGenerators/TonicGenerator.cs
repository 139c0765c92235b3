/*
 * Builds tonic items: it picks a rarity, turns that rarity into a resource pool, and spends the
 * pool on Hp and/or stat buff components. Every public entry point narrows down to ConstructTonic,
 * which derives the key, name, description, bottle and liquid textures, liquid colour, click sound
 * and gold value from the component list and rarity. The entry points chain their overloads: one
 * with no rarity rolls one, one with no stat picks Hp, a buff or a mixed tonic, and one given a
 * string or an existing tonic works out the stat first. Tonics built from a given component list
 * reverse the mapping and infer rarity from the summed amounts. The class keeps no state between
 * calls; randomness comes from RandomNumberCalculator and assets come from the game's Textures and
 * SoundEffects lookups.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class TonicGenerator
    {
        #region Constants
        /// <summary>
        /// Multiplies the whole liquid colour, including alpha, so the liquid layer drawn over the
        /// bottle stays faint.
        /// </summary>
        private const float TonicLiquidOpacity = 0.2f;

        // Rarity Chances
        private const int CommonTonicChance = 60;
        private const int RareTonicChance = 35;
        private const int StrangeTonicChance = 5;

        // Resource Values
        private const int CommonResourceValue = 2;
        /// <summary>
        /// The pool is both the total effect amount a tonic carries and the figure GenerateRarity
        /// uses to map a summed amount back to a rarity, so Rare and Strange must stay distinct
        /// from each other.
        /// </summary>
        private const int RareResourceValue = 5;
        private const int StrangeResourceValue = 10;

        // Gold Values
        private const int CommonGoldValue = 6;
        /// <summary>
        /// The gold value depends only on rarity, never on which components or amounts the tonic
        /// holds.
        /// </summary>
        private const int RareGoldValue = 12;
        private const int StrangeGoldValue = 32; 
        #endregion

        #region Item Components

        /// <summary>
        /// A getter, not a field, so each access builds a fresh CureItemComponent and tonics never
        /// share one cure instance.
        /// </summary>
        private static CureItemComponent VirusCureComponent { get { return new CureItemComponent(100); } }

        #endregion

        #region Private Generation Helper Functions

        /// <summary>
        /// A roll of StrangeTonicChance or less gives Strange, the next RareTonicChance rolls give
        /// Rare, and the rest is Common.
        /// </summary>
        private static Item.ItemRarity RandomRarity()
        {
            // The roll is checked against the running sums of StrangeTonicChance and
            // RareTonicChance; CommonTonicChance is not read here, and Common is whatever remains.
            var rand = RandomNumberCalculator.RandomNext(101);
            if (rand <= StrangeTonicChance)
            {
                return Item.ItemRarity.Strange;
            }

            // Strange rolls have already returned, so this branch covers only rolls above 5 up to
            // 40.
            if (rand <= StrangeTonicChance + RareTonicChance)
            {
                return Item.ItemRarity.Rare;
            }

            return Item.ItemRarity.Common;
        }

        private static int GenerateResourcePool(Item.ItemRarity rarity)
        {
            switch (rarity)
            {
                case Item.ItemRarity.Common:
                    return CommonResourceValue;
                case Item.ItemRarity.Rare:
                    return RareResourceValue;
                case Item.ItemRarity.Strange:
                    return StrangeResourceValue;
            }

            // Only reached for a rarity outside the three cases, which gives a tonic with zero
            // effect amount.
            return 0;
        }

        private static CreatureStat.StatTypes GenerateRandomBuffStat()
        {
            // Hp is left out on purpose, so a random buff never targets Hp; Hp tonics go through
            // HpItemComponents instead.
            var stats = new List<CreatureStat.StatTypes> { CreatureStat.StatTypes.Acc, CreatureStat.StatTypes.Def, CreatureStat.StatTypes.Luk, CreatureStat.StatTypes.Mag, CreatureStat.StatTypes.Res, CreatureStat.StatTypes.Spd, CreatureStat.StatTypes.Str };
            return stats.ElementAt(RandomNumberCalculator.RandomNext(0, stats.Count()));
        }

        private static List<ItemComponent> BuffItemComponents(int amount)
        {
            return BuffItemComponents(GenerateRandomBuffStat(), amount);
        }

        private static List<ItemComponent> BuffItemComponents(CreatureStat.StatTypes stat, int amount)
        {
            // The stat is stored by its enum name, such as "Str", which the key, name, colour and
            // description code later read back as a string.
            var buffDic = new Dictionary<string, int> { { stat.ToString(), amount } };
            return new List<ItemComponent> { new BuffItemComponent(buffDic) };
        }

        private static List<ItemComponent> HpItemComponents(int resourcePool)
        {
            // Every Hp effect comes paired with a cure, so Hp tonics and the Hp half of mixed
            // tonics always heal and cure together.
            return new List<ItemComponent> { new HpItemComponent(resourcePool), VirusCureComponent };
        }

        private static Item GenerateMixedTonic(TelleraMainGame game, Item.ItemRarity rarity)
        {
            var resource = GenerateResourcePool(rarity);
            // Two passes, one per entry in itemComponentPool, so a mixed tonic gets at most one
            // Buff and one Hp component.
            var count = 2;

            var itemComponents = new List<ItemComponent>();

            // Go through again until all items are generated based on random.
            var itemComponentPool = new List<ItemComponent.ItemComponents>{ItemComponent.ItemComponents.Buff, ItemComponent.ItemComponents.Hp};

            // The loop also stops once the pool is spent, so a first roll that used up everything
            // would leave the tonic with one component.
            for (; count > 0 && resource > 0; count--)
            {
                int amount;

                var itemComponent = RandomNumberCalculator.RandomEntryFromList(itemComponentPool);
                // Removing the drawn kind forces the second pass to take the other kind, so the
                // two components never repeat a kind.
                itemComponentPool.Remove(itemComponent);

                if (count > 1)
                {
                    // The first component takes a random share of at least 1, and the second pass
                    // gets the whole remainder; for a Rare pool of 5, a first roll of 3 leaves 2
                    // for the other component.
                    amount = RandomNumberCalculator.RandomNext(1, resource);
                    resource -= amount;
                }
                else
                {
                    amount = resource;
                }

                // GenerateItemComponent is only given Buff or Hp here, so its null fallback is
                // never passed to AddRange on this path.
                itemComponents.AddRange(GenerateItemComponent(itemComponent, amount));
            }

            return ConstructTonic(game, itemComponents, rarity);
        }

        private static IEnumerable<ItemComponent> GenerateItemComponent(ItemComponent.ItemComponents itemComponent, int amount)
        {
            switch (itemComponent)
            {
                case ItemComponent.ItemComponents.Hp:
                    return HpItemComponents(amount);
                case ItemComponent.ItemComponents.Buff:
                    return BuffItemComponents(amount);
            }

            // Returned for any kind other than Hp or Buff.
            return null;
        }

        private static bool CheckIfCureNeedsToBeAdded(List<ItemComponent> itemComponents)
        {
            // True when there is an Hp component and no Cure component yet, so a cure is never
            // added twice.
            return itemComponents.Any(component => component.TypeOfComponent == ItemComponent.ItemComponents.Hp) && itemComponents.All(component => component.TypeOfComponent != ItemComponent.ItemComponents.Cure);
        }

        private static Item ConstructTonic(TelleraMainGame game, List<ItemComponent> itemComponents, Item.ItemRarity itemRarity)
        {
            // Generates every piece from the same component list, so two tonics with equal
            // components and rarity get the same key, name and description.
            var key = GenerateTonicKey(itemComponents);
            var name = GenerateTonicName(itemComponents);
            // false asks for the full description with amounts, not the recipe wording.
            var description = GenerateTonicDescription(itemComponents, false);
            var tonicBottle = GenerateTonicTexture(game, itemRarity);
            var tonicLiquid = GenerateTonicLiquidTexture(game, itemRarity);
            var tonicLiquidColour = GenerateTonicLiquidColour(itemComponents);
            var tonicSound = GenerateTonicSound(game, itemRarity);
            var tonicGoldValue = GenerateTonicGoldValue(itemRarity);
            return new ItemTonic(game, key, name, tonicBottle, description, itemRarity, tonicGoldValue, itemComponents, tonicLiquid, tonicLiquidColour) { ClickSound = tonicSound };
        }

        /// <summary>
        /// Common and any unrecognised rarity share the first bottle texture.
        /// </summary>
        private static Texture2D GenerateTonicTexture(GameHost game, Item.ItemRarity rarity)
        {
            switch (rarity)
            {
                case Item.ItemRarity.Common:
                    return game.Textures["TonicBottle1"];
                case Item.ItemRarity.Rare:
                    return game.Textures["TonicBottle2"];
                case Item.ItemRarity.Strange:
                    return game.Textures["TonicBottle3"];
                default:
                    return game.Textures["TonicBottle1"];
            }
        }

        private static Texture2D GenerateTonicLiquidTexture(GameHost game, Item.ItemRarity rarity)
        {
            switch (rarity)
            {
                case Item.ItemRarity.Common:
                    return game.Textures["TonicBottleLiquid1"];
                case Item.ItemRarity.Rare:
                    return game.Textures["TonicBottleLiquid2"];
                case Item.ItemRarity.Strange:
                    return game.Textures["TonicBottleLiquid3"];
                default:
                    return game.Textures["TonicBottleLiquid1"];
            }
        }

        /// <summary>
        /// The first Buff component decides the colour, so a mixed tonic takes its buff stat's
        /// colour. Only tonics without a buff, such as pure Hp tonics, fall back to dark red.
        /// </summary>
        private static Color GenerateTonicLiquidColour(List<ItemComponent> itemComponents)
        {
            foreach (var itemComponent in itemComponents)
            {
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Buff)
                {
                    // Only the first dictionary entry counts; the buff components built here
                    // always hold exactly one.
                    var entry = itemComponent.BuffDictionary.First();
                    return StatManager.GetStatAssociatedColour(entry.Key) * TonicLiquidOpacity;
                }
            }

            return GameColours.DarkRed * TonicLiquidOpacity;
        }

        private static int GenerateTonicGoldValue(Item.ItemRarity rarity)
        {
            switch (rarity)
            {
                case Item.ItemRarity.Common:
                    return CommonGoldValue;
                case Item.ItemRarity.Rare:
                    return RareGoldValue;
                case Item.ItemRarity.Strange:
                    return StrangeGoldValue;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The sound numbering does not follow rarity order: Common uses TonicSound2 and Rare uses
        /// TonicSound1.
        /// </summary>
        private static SoundEffect GenerateTonicSound(GameHost game, Item.ItemRarity rarity)
        {
            switch (rarity)
            {
                case Item.ItemRarity.Common:
                    return game.SoundEffects["TonicSound2"];
                case Item.ItemRarity.Rare:
                    return game.SoundEffects["TonicSound1"];
                case Item.ItemRarity.Strange:
                    return game.SoundEffects["TonicSound3"];
                default:
                    return game.SoundEffects["TonicSound2"];
            }
        }

        /// <summary>
        /// Builds an identity string from the components. For example, a Str buff of 3 plus Hp 2
        /// gives "Tonic3Str2Hp". Cure components add nothing.
        /// </summary>
        private static string GenerateTonicKey(List<ItemComponent> itemComponents)
        {
            var key = "Tonic";

            // Add the Buffs
            foreach (var itemComponent in itemComponents)
            {
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Buff)
                {
                    var itemKey = "";
                    var buffDictionary = itemComponent.BuffDictionary;
                    var tempKeys = buffDictionary.Keys.ToList();
                    // Sorting the stat names keeps the key stable when a dictionary holds several
                    // stats, since dictionary order is not part of the key's meaning.
                    tempKeys.Sort();

                    foreach (var tempKey in tempKeys)
                    {
                        // Each stat is written as amount then name, such as "3Str".
                        itemKey += buffDictionary[tempKey];
                        itemKey += tempKey;
                    }

                    key += itemKey;
                }
            }

            // Add the HP
            foreach (var itemComponent in itemComponents)
            {
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Hp)
                {
                    var itemKey = "";

                    // Formatted with the invariant culture so the digits in the key do not depend
                    // on the player's locale.
                    itemKey += itemComponent.Amount.ToString(CultureInfo.InvariantCulture);
                    itemKey += "Hp";

                    key += itemKey;
                }
            }
            return key;
        }

        private static string GenerateTonicName(List<ItemComponent> itemComponents)
        {
            // Check if it's a Buff
            foreach (var itemComponent in itemComponents)
            {
                // An exact runtime type check, so a subclass of BuffItemComponent would not match
                // here.
                if (itemComponent.GetType() == typeof(BuffItemComponent))
                {
                    // A buff name wins over the Hp name, so mixed tonics are named after their
                    // buff.
                    return GenerateBuffName(itemComponent);
                }
            }

            // Else Check if it's a Hp
            foreach (var itemComponent in itemComponents)
            {
                if (itemComponent.GetType() == typeof(HpItemComponent))
                {
                    return "Tincture";
                }
            }

            // Reached when the list has neither a buff nor an Hp component, such as a cure alone.
            return "";
        }

        private static string GenerateBuffName(ItemComponent itemComponent)
        {
            var buffItem = itemComponent as BuffItemComponent;

            if (buffItem == null)
            {
                return "";
            }

            // Only the first targeted stat picks the name; a stat string outside the seven listed
            // gives an empty name.
            var stat = buffItem.GetTargetedStats().ElementAt(0);
            switch (stat)
            {
                case "Acc":
                    return "Deadeye";
                case "Def":
                    return "Iron Curtain";
                case "Luk":
                    return "Irish Troubles";
                case "Mag":
                    return "Lightning Scar";
                case "Res":
                    return "Wolfsbane";
                case "Spd":
                    return "Snake Elbow";
                case "Str":
                    return "Gorilla Nipple";
                default:
                    return "";
            }
        }

        #endregion

        #region Public Generation Functions

        public static Item GenerateHpTonic(TelleraMainGame game)
        {
            // Without a rarity argument these helpers always produce Common, unlike GenerateTonic,
            // which rolls one.
            return GenerateHpTonic(game, Item.ItemRarity.Common);
        }

        public static Item GenerateHpTonic(TelleraMainGame game, Item.ItemRarity rarity)
        {
            return GenerateTonic(game, rarity, CreatureStat.StatTypes.Hp);
        }

        public static Item GenerateBuffTonic(TelleraMainGame game)
        {
            return GenerateBuffTonic(game, Item.ItemRarity.Common);
        }

        public static Item GenerateBuffTonic(TelleraMainGame game, Item.ItemRarity rarity)
        {
            var stat = GenerateRandomBuffStat();
            return GenerateTonic(game, rarity, stat);
        }

        /// <summary>
        /// Rebuilds a tonic of the same stat as the given item, but with a freshly rolled rarity
        /// and the default pool for that rarity, not the item's own amounts.
        /// </summary>
        public static Item GenerateTonic(TelleraMainGame game, Item item)
        {
            // Assume that the Item passed in is a Tonic item
            var stat = "";
            foreach (var itemComponent in item.GetItemComponents())
            {
                // Components are scanned in list order, and the first Hp or Buff found decides the
                // stat, so a mixed tonic yields whichever of the two comes first in its list.
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Hp)
                {
                    stat = "Hp";
                    break;
                }
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Buff)
                {
                    // The loop keeps overwriting stat, so with several entries the last one in
                    // dictionary order is used.
                    foreach (var dicItem in itemComponent.BuffDictionary)
                    {
                        stat = dicItem.Key;
                    }
                    break;
                }
            }

            // An item with neither an Hp nor a Buff component gives null rather than a tonic.
            return !string.IsNullOrEmpty(stat) ? GenerateTonic(game, stat) : null;
        }

        public static Item GenerateTonic(TelleraMainGame game, string stat)
        {
            // Get the correct StatType from the given string.
            var relevantStat = StatManager.GetRelevantStat(stat);
            return GenerateTonic(game, relevantStat);
        }

        public static Item GenerateTonic(TelleraMainGame game, CreatureStat.StatTypes stat)
        {
            var rarity = RandomRarity();
            return GenerateTonic(game, rarity, stat);
        }

        public static Item GenerateTonic(TelleraMainGame game, Item.ItemRarity rarity, CreatureStat.StatTypes stat)
        {
            List<ItemComponent> tonicComponents;

            var resource = GenerateResourcePool(rarity);

            // An Hp tonic gets the whole pool as its Hp amount plus a cure; any other stat becomes
            // a single buff holding the whole pool.
            if (stat == CreatureStat.StatTypes.Hp)
            {
                tonicComponents = HpItemComponents(resource);
            }
            else
            {
                tonicComponents = BuffItemComponents(stat, resource);
            }

            return ConstructTonic(game, tonicComponents, rarity);
        }

        public static Item GenerateTonic(TelleraMainGame game)
        {
            var rarity = RandomRarity();
            return GenerateTonic(game, rarity);
        }

        public static Item GenerateTonic(TelleraMainGame game, Item.ItemRarity rarity)
        {
            // Roughly three equal bands of the roll: 66 and up gives a buff tonic, 33 to 65 an Hp
            // tonic, and anything lower a mixed tonic that splits the pool between both.
            var rand = RandomNumberCalculator.RandomNext(0, 101);

            if (rand >= 66)
            {
                return GenerateBuffTonic(game, rarity);
            }

            if (rand >= 33)
            {
                return GenerateHpTonic(game, rarity);
            }

            return GenerateMixedTonic(game, rarity);
        }

        public static Item GenerateTonic(TelleraMainGame game, List<ItemComponent> itemComponents)
        {
            // First, we'll get the total amount or resources from the components.
            var resource = 0;
            foreach (var component in itemComponents)
            {
                // Every component's Amount counts toward the total, including any cure already in
                // the list.
                resource += component.Amount;
            }

            // Now that we've got the total resources, we can calculate what rarity the item will be rolled.
            var rarity = GenerateRarity(resource);

            // Now we need to check if the Virus cure needs to be added, based on whether the tonic includes Hp and no cure yet.
            if (CheckIfCureNeedsToBeAdded(itemComponents))
            {
                itemComponents.Add(VirusCureComponent);
            }
            return ConstructTonic(game, itemComponents, rarity);
        }

        #endregion

        #region Tonic Description

        private static string GenerateDescriptionHp(ItemComponent component, bool recipe)
        {
            // The format places a literal 0 after the amount, so an amount of 5 reads "Heal 50%
            // Hp". Recipe mode shows no numbers.
            return !recipe ? string.Format("Heal {0}0% Hp", component.Amount) : "Heal Hp";
        }

        public static string GenerateDescriptionBuff(Dictionary<string, int> buffDictionary, bool recipe)
        {
            var buffDescription = "";
            foreach (var components in buffDictionary)
            {
                if (recipe)
                {
                    // Recipe text names the stat but hides the amount, such as "Bonus Str";
                    // otherwise the entry reads "+3 Str".
                    buffDescription += string.Format("Bonus {0}", components.Key);
                }
                else
                {
                    buffDescription += string.Format("+{0} {1}", components.Value, components.Key);
                }

                // A separator follows every entry but the last.
                if (components.Key != buffDictionary.Keys.Last())
                {
                    buffDescription += ", ";
                }
            }

            return buffDescription;
        }

        /// <summary>
        /// Produces text such as "Heal 30% Hp, +2 Str" for a mixed tonic: the Hp part first, then
        /// each buff.
        /// </summary>
        public static string GenerateTonicDescription(IReadOnlyCollection<ItemComponent> itemComponents, bool recipe)
        {
            var desc = "";

            // Get the Hp part of the description.
            foreach (var itemComponent in itemComponents)
            {
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Hp)
                {
                    desc += GenerateDescriptionHp(itemComponent, recipe);
                    // Only the first Hp component is described; any further Hp components are not.
                    break;
                }
            }

            // Now add the Buff part of the description.
            foreach (var itemComponent in itemComponents)
            {
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Buff)
                {
                    // The separator depends on the total component count, not on whether an Hp
                    // part was written. A lone buff (count 1) gets none, while an Hp tonic has no
                    // buff and never reaches this branch.
                    if (itemComponents.Count > 1)
                    {
                        desc += ", ";
                    }

                    desc += GenerateDescriptionBuff(itemComponent.BuffDictionary, recipe);
                }
            }

            return desc;
        }

        #endregion

        /// <summary>
        /// The pool a rarity gets from GenerateResourcePool maps back to that rarity; any other
        /// total is Common.
        /// </summary>
        public static Item.ItemRarity GenerateRarity(int resourcePool)
        {
            // A Common pool of 2 lands in the default branch, as does any mixed total, so a
            // component list summing to 7 counts as Common.
            switch (resourcePool)
            {
                case RareResourceValue:
                    return Item.ItemRarity.Rare;
                case StrangeResourceValue:
                    return Item.ItemRarity.Strange;
                default:
                    return Item.ItemRarity.Common;
            }
        }
    }
}
