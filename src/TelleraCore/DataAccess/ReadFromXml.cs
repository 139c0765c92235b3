/*
 * Converts XML elements into game objects. These are item, ability, badge, creature and crafting
 * recipe definitions, plus saved creatures, users, shops, inventories and rebattle records. Most
 * readers check the attributes and children they require and return null when one is absent. They
 * give optional values fixed defaults and hand each child element to a private reader chosen by
 * element name or by the parsed itemType. Numbers are parsed with the invariant culture, and a
 * malformed number or boolean throws out of the reader, except for items read through
 * ReadSavedInventory, which drops the failing item. Several saved records are fetched by key
 * through GameFileAccess or made by the generator classes instead of being rebuilt from XML, and
 * some readers change shared state in UserStats, ShopManager, PoopManager and DesireManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents;
using Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.DataAccess
{
    /// <summary>
    /// Holds no fields beyond constants; each reader builds fresh objects from the element passed
    /// in, and any shared state it changes is reached through other classes or through the game
    /// object.
    /// </summary>
    public static class ReadFromXml
    {
        /// <summary>
        /// What the ability component readers use when an element is missing.
        /// </summary>
        private const float VampDefaultValue = 0.00f;
        /// <summary>
        /// Default critical modifier for damage components, kept when critModifierValue is absent.
        /// </summary>
        private const float CriticalModifierDefaultValue = 1.00f;
        /// <summary>
        /// Power default shared by the damage and sizzle attack readers when their power element is
        /// absent.
        /// </summary>
        private const float PowerDefaultValue = 1.00f;
        /// <summary>
        /// Hit chance default for damage, stat alteration and drain components; the ability-level
        /// hitChance in ReadItemAbility uses its own 0.99 instead.
        /// </summary>
        private const float HitChanceDefaultValue = 1.00f;

        /// <summary>
        /// Returns true when the container itself is null or any named direct child is absent, so
        /// callers treat true as a reason to reject the record. An empty list gives false, because
        /// Any finds nothing. Example: a user element holding gold and Inventory but no
        /// UnlockedPins, checked against {"gold", "UnlockedPins", "Inventory"}, gives true.
        /// </summary>
        public static bool CheckIfImportantElementsAreNull(XContainer data, List<string> elementsToCheck)
        {
            if (data == null)
            {
                return true;
            }

            return elementsToCheck.Any(t => data.Element(t) == null);
        }
        /// <summary>
        /// Component counts come from an optional amount attribute. Without it the count is 1; with
        /// it the text must be an invariant integer or int.Parse throws. Example: &lt;hpComponent
        /// amount="3"/&gt; gives 3, and &lt;hpComponent/&gt; gives 1.
        /// </summary>
        private static int ReadComponentAmount(XElement foundComponent)
        {
            var amountAttribute = foundComponent.Attribute("amount");
            if (amountAttribute != null)
            {
                return int.Parse(amountAttribute.Value, CultureInfo.InvariantCulture);
            }
            return 1;
        }
        /// <summary>
        /// Each child of the optional components element goes through ReadComponent in document
        /// order. Unknown names come back null and are left out, so a missing components element
        /// and one holding only unknown children both give an empty list.
        /// </summary>
        private static List<ItemComponent> ReadItemComponents(XContainer item)
        {
            var itemComponents = new List<ItemComponent>();
            var componentsElement = item.Element("components");
            if (componentsElement == null)
            {
                return itemComponents;
            }
            foreach (var component in componentsElement.Elements())
            {
                var itemComponent = ReadComponent(component);
                if (itemComponent != null)
                {
                    itemComponents.Add(itemComponent);
                }
            }
            return itemComponents;
        }
        /// <summary>
        /// Egg items take their creature from an optional creatureKey element. A missing element
        /// and an empty one both fall through to the GenerateEgg overload without a key; only
        /// non-empty text is passed on as a key.
        /// </summary>
        private static Item ReadEgg(TelleraMainGame game, XContainer item, int amount)
        {
            var eggKey = "";
            var creatureKey = item.Element("creatureKey");
            if (creatureKey != null)
            {
                eggKey = creatureKey.Value;
            }
            var egg = string.IsNullOrEmpty(eggKey) ? EggGenerator.GenerateEgg(game) : EggGenerator.GenerateEgg(game, eggKey);
            // The count comes from the caller's itemAmount reading, not from the generator.
            egg.Amount = amount;
            return egg;
        }
        /// <summary>
        /// A virus needs a skillKey element; without one the reader returns null and the caller
        /// drops the item. The key text is passed to VirusGenerator unchanged.
        /// </summary>
        private static Item ReadVirus(TelleraMainGame game, XContainer item, int amount)
        {
            var virusKey = item.Element("skillKey");
            if (virusKey == null)
            {
                return null;
            }
            var skillKey = virusKey.Value;
            var virus = VirusGenerator.GenerateVirus(game, skillKey);
            virus.Amount = amount;
            return virus;
        }
        /// <summary>
        /// A recipe item is rebuilt in two steps: the outputItem text looks up a recipe through
        /// GameFileAccess.GetRecipe, and that recipe is handed to RecipeGenerator. Without
        /// outputItem the reader returns null.
        /// </summary>
        private static Item ReadItemRecipe(TelleraMainGame game, XContainer item, int amount)
        {
            var recipeOutputKey = item.Element("outputItem");
            if (recipeOutputKey == null)
            {
                return null;
            }
            var outputItemKey = recipeOutputKey.Value;
            var recipe = GameFileAccess.GetRecipe(game, outputItemKey);
            var itemRecipe = RecipeGenerator.GenerateRecipe(game, recipe);
            itemRecipe.Amount = amount;
            return itemRecipe;
        }
        /// <summary>
        /// A tonic's contents come entirely from its components child, read under the same rules as
        /// ordinary item components. A tonic with no components element is therefore generated from
        /// an empty list.
        /// </summary>
        private static Item ReadTonic(TelleraMainGame game, XElement item, int amount)
        {
            var itemComponents = ReadItemComponents(item);
            var tonic = TonicGenerator.GenerateTonic(game, itemComponents);
            tonic.Amount = amount;
            return tonic;
        }
        /// <summary>
        /// Starts from white and replaces it only when an itemIconColour child carries all four R,
        /// G, B and A attributes; if any channel is absent, the whole colour stays white. Example:
        /// R="255" G="0" B="0" A="128" gives Color(255, 0, 0, 128). The caller passes the itemIcon
        /// element, so the colour element is looked for inside it.
        /// </summary>
        private static Color ReadItemIconColour(XContainer item)
        {
            var itemIconColour = Color.White;
            var itemIconColours = item.Element("itemIconColour");
            if (itemIconColours == null)
            {
                return itemIconColour;
            }
            var colorR = itemIconColours.Attribute("R");
            var colorG = itemIconColours.Attribute("G");
            var colorB = itemIconColours.Attribute("B");
            var colorA = itemIconColours.Attribute("A");
            if (colorR == null || colorG == null || colorB == null || colorA == null)
            {
                return itemIconColour;
            }
            itemIconColour = new Color(int.Parse(colorR.Value, CultureInfo.InvariantCulture),
                                                    int.Parse(colorG.Value, CultureInfo.InvariantCulture),
                                                    int.Parse(colorB.Value, CultureInfo.InvariantCulture),
                                                    int.Parse(colorA.Value, CultureInfo.InvariantCulture));
            return itemIconColour;
        }
        /// <summary>
        /// Applies one child of an item definition to the item, chosen by element name. Names not
        /// listed here, such as itemAmount or components, pass through without effect. Texture,
        /// sound and icon values are used as keys into the game's texture and sound collections.
        /// </summary>
        private static void ReadItemProperties(TelleraMainGame game, XElement xEle, Item item)
        {
            switch (xEle.Name.ToString())
            {
                case "texture":
                    item.SetSpriteTexture(game.Textures[xEle.Value]);
                    break;
                case "name":
                    item.Name = xEle.Value;
                    break;
                case "description":
                    item.Description = xEle.Value;
                    break;
                case "sound":
                    item.ClickSound = game.SoundEffects[xEle.Value];
                    break;
                case "rarity":
                    Item.ItemRarity itemRarity;
                    // Enum.TryParse sets the enum's zero value when the text names no member, so
                    // an unrecognised rarity becomes that value instead of failing.
                    Enum.TryParse(xEle.Value, out itemRarity);
                    item.Rarity = itemRarity;
                    break;
                case "goldValue":
                    item.GoldValue = int.Parse(xEle.Value, CultureInfo.InvariantCulture);
                    break;
                case "craftingValue":
                    // Parsed as decimal in invariant format, so "0.25" reads the same on any
                    // machine culture.
                    item.CraftingValue = decimal.Parse(xEle.Value, CultureInfo.InvariantCulture);
                    break;
                case "itemIcon":
                    // The itemIcon element supplies both the icon texture key, as its text, and
                    // the tint, read from an itemIconColour element nested inside it.
                    item.SpriteIcon = game.Textures[xEle.Value];
                    var colour = ReadItemIconColour(xEle);
                    item.SetSpriteIconColour(colour);
                    break;
                case "itemType":
                    Item.ItemTypes itemTypes;
                    // Same fallback as rarity: unrecognised text gives the enum's zero value.
                    Enum.TryParse(xEle.Value, out itemTypes);
                    item.ItemType = itemTypes;
                    break;
            }
        }

        /// <summary>
        /// Collects a damage component's settings from its children, starting from the class
        /// defaults so any omitted child keeps its default. Children may come in any order and
        /// unknown names are ignored. A repeated child overwrites the earlier value, except for the
        /// stat list, which accumulates.
        /// </summary>
        private static DamageAbilityComponent ReadDamageAbilityComponentFromXml(XElement xEle)
        {
            if (xEle == null)
            {
                return null;
            }

            // Holds the stat keys the damage draws on, in element order. damageType adds one
            // shorthand key and attackStat adds each stat child's text. Example:
            // <damageType>PhysicalDamage</damageType> followed by
            // <attackStat><stat>Dex</stat></attackStat> yields ["Str", "Dex"]. Any damageType text
            // other than the two listed adds nothing.
            var damageList = new List<string>();
            float chance = HitChanceDefaultValue;
            float power = PowerDefaultValue;
            var all = false;
            float vamp = VampDefaultValue;
            float criticalModifier = CriticalModifierDefaultValue;
            // Holds the minimum and maximum of a random power range; it stays (1, 1) unless a
            // randPower element carries both bounds.
            var powerRange = new Tuple<float, float>(1, 1);
            foreach (var component in xEle.Elements())
            {
                switch (component.Name.ToString())
                {
                    case "damageType":
                        switch (component.Value)
                        {
                            case "PhysicalDamage":
                                damageList.Add("Str");
                                break;
                            case "MagicalDamage":
                                damageList.Add("Mag");
                                break;
                        }
                        break;
                    case "attackStat":
                        damageList.AddRange(component.Elements("stat").Select(entry => entry.Value));
                        break;
                    case "hitChance":
                        chance = float.Parse(component.Value, CultureInfo.InvariantCulture);
                        break;
                    case "power":
                        power = float.Parse(component.Value, CultureInfo.InvariantCulture);
                        break;
                    case "randPower":
                        var min = component.Attribute("Min");
                        var max = component.Attribute("Max");
                        // Both Min and Max are needed; if either is absent, the range keeps its
                        // previous value rather than being half-set.
                        if (min == null || max == null)
                        {
                            break;
                        }
                        powerRange = new Tuple<float, float>(float.Parse(min.Value, CultureInfo.InvariantCulture), float.Parse(max.Value, CultureInfo.InvariantCulture));
                        break;
                    case "all":
                        // bool.Parse accepts only true or false, in any casing; other text throws
                        // FormatException.
                        all = bool.Parse(component.Value);
                        break;
                    case "vampValue":
                        vamp = float.Parse(component.Value, CultureInfo.InvariantCulture);
                        break;
                    case "critModifierValue":
                        criticalModifier = float.Parse(component.Value, CultureInfo.InvariantCulture);
                        break;
                }
            }
            return new DamageAbilityComponent(damageList, chance, power, powerRange, all, vamp, criticalModifier);
        }
        /// <summary>
        /// Reads a self flag, a stat-to-amount map, a turn count and a hit chance. Each targetStats
        /// descendant adds at most one entry, taken from its first stat child, and that stat needs
        /// both Name and Value or it is skipped. Example: two targetStats elements holding Def -2
        /// and Spd 1 give {Def: -2, Spd: 1}. A repeated Name throws from Dictionary.Add. turns
        /// defaults to 1 and hitChance to the shared default.
        /// </summary>
        private static StatAlterationAbilityComponent ReadStatAlterationAbilityComponent(XElement xEle)
        {
            if (xEle == null)
            {
                return null;
            }
            var targetStats = new Dictionary<string, int>();
            var self = false;
            var selfElement = xEle.Element("self");
            if (selfElement != null)
            {
                self = bool.Parse(selfElement.Value);
            }
            foreach (var targetEle in xEle.Descendants("targetStats"))
            {
                var statElement = targetEle.Element("stat");
                if (statElement == null)
                {
                    continue;
                }
                var nameAttribute = statElement.Attribute("Name");
                var valueAttribute = statElement.Attribute("Value");
                if (nameAttribute == null || valueAttribute == null)
                {
                    continue;
                }
                targetStats.Add(nameAttribute.Value, int.Parse(valueAttribute.Value, CultureInfo.InvariantCulture));
            }
            var turns = 1;
            var turnsElement = xEle.Element("turns");
            if (turnsElement != null)
            {
                turns = int.Parse(turnsElement.Value, CultureInfo.InvariantCulture);
            }
            var chance = HitChanceDefaultValue;
            var chanceElement = xEle.Element("hitChance");
            if (chanceElement != null)
            {
                chance = float.Parse(chanceElement.Value, CultureInfo.InvariantCulture);
            }
            return new StatAlterationAbilityComponent(self, targetStats, turns, chance);
        }
        /// <summary>
        /// Uses the same layout and defaults as ReadStatAlterationAbilityComponent and differs only
        /// in building a DrainAbilityComponent. A change to the XML format has to be made in both
        /// readers.
        /// </summary>
        private static DrainAbilityComponent ReadDrainAbilityComponentFromXml(XElement xEle)
        {
            if (xEle == null)
            {
                return null;
            }
            var targetStats = new Dictionary<string, int>();
            var self = false;
            var selfElement = xEle.Element("self");
            if (selfElement != null)
            {
                self = bool.Parse(selfElement.Value);
            }
            foreach (var targetEle in xEle.Descendants("targetStats"))
            {
                var statElement = targetEle.Element("stat");
                if (statElement == null)
                {
                    continue;
                }
                var nameAttribute = statElement.Attribute("Name");
                var valueAttribute = statElement.Attribute("Value");
                if (nameAttribute == null || valueAttribute == null)
                {
                    continue;
                }
                targetStats.Add(nameAttribute.Value, int.Parse(valueAttribute.Value, CultureInfo.InvariantCulture));
            }
            var turns = 1;
            var turnsElement = xEle.Element("turns");
            if (turnsElement != null)
            {
                turns = int.Parse(turnsElement.Value, CultureInfo.InvariantCulture);
            }
            var chance = HitChanceDefaultValue;
            var chanceElement = xEle.Element("hitChance");
            if (chanceElement != null)
            {
                chance = float.Parse(chanceElement.Value, CultureInfo.InvariantCulture);
            }
            return new DrainAbilityComponent(self, targetStats, turns, chance);
        }
        /// <summary>
        /// Unlike the other ability readers, value and turns are both required here: if either is
        /// absent, the whole component is dropped. Both must be integers.
        /// </summary>
        private static CritModifierComponent ReadCritModificationAbilityComponentFromXml(XElement xEle)
        {
            if (xEle == null)
            {
                return null;
            }
            var valueElement = xEle.Element("value");
            if (valueElement == null)
            {
                return null;
            }
            var value = int.Parse(valueElement.Value, CultureInfo.InvariantCulture);

            var turnsElement = xEle.Element("turns");
            if (turnsElement == null)
            {
                return null;
            }
            var turns = int.Parse(turnsElement.Value, CultureInfo.InvariantCulture);

            // Chance applies only when no type element exists. A type element whose text names no
            // member leaves type at the enum's zero value, because Enum.TryParse overwrites its
            // out argument on failure.
            var type = CritModifierComponent.ModificationType.Chance;
            var typeElement = xEle.Element("type");
            if (typeElement != null)
            {
                Enum.TryParse(typeElement.Value, out type);
            }
            return new CritModifierComponent(value, turns, type);
        }
        /// <summary>
        /// Only power is read; an absent power element gives PowerDefaultValue.
        /// </summary>
        private static SizzleAttackAbilityComponent ReadSizzleAttackAbilityComponent(XElement xEle)
        {
            var power = PowerDefaultValue;
            var powerElement = xEle.Element("power");
            if (powerElement != null)
            {
                power = float.Parse(powerElement.Value, CultureInfo.InvariantCulture);
            }
            return new SizzleAttackAbilityComponent(power);
        }
        /// <summary>
        /// The stack cap defaults to 1. Unlike stat alteration, every stat child of a single
        /// targetStats element is read, and targetStats itself is required or the component is
        /// dropped. Example: &lt;maxStacks&gt;3&lt;/maxStacks&gt; with &lt;targetStats&gt;&lt;stat
        /// Name="Def" Value="-1"/&gt;&lt;stat Name="Spd" Value="-1"/&gt;&lt;/targetStats&gt; gives
        /// 3 and {Def: -1, Spd: -1}. maxStacks is parsed before the targetStats check.
        /// </summary>
        private static SizzleStackAbilityComponent ReadSizzleStackAbilityComponent(XElement xEle)
        {
            var maxStacks = 1;
            var maxStacksElement = xEle.Element("maxStacks");
            if (maxStacksElement != null)
            {
                maxStacks = int.Parse(maxStacksElement.Value, CultureInfo.InvariantCulture);
            }
            var targetStats = new Dictionary<string, int>();
            var targetStatsElement = xEle.Element("targetStats");
            if (targetStatsElement == null)
            {
                return null;
            }

            foreach (var statElement in targetStatsElement.Elements("stat"))
            {
                var nameAttribute = statElement.Attribute("Name");
                var valueAttribute = statElement.Attribute("Value");
                if (nameAttribute != null && valueAttribute != null)
                {
                    targetStats.Add(nameAttribute.Value, int.Parse(valueAttribute.Value, CultureInfo.InvariantCulture));
                }
            }
            return new SizzleStackAbilityComponent(maxStacks, targetStats);
        }
        /// <summary>
        /// The heal amount comes from value, defaulting to 0. The scaling stat comes from an
        /// element named Stat with a capital S, defaulting to "Mag". XML names are case-sensitive,
        /// so a lowercase stat element is ignored.
        /// </summary>
        private static HealingComponent ReadHealingAbilityComponent(XContainer xEle)
        {
            var health = 0;
            var healthElement = xEle.Element("value");
            if (healthElement != null)
            {
                health = int.Parse(healthElement.Value, CultureInfo.InvariantCulture);
            }
            var targetStat = "Mag";
            var targetStatElement = xEle.Element("Stat");
            if (targetStatElement != null)
            {
                targetStat = targetStatElement.Value;
            }
            return new HealingComponent(health, targetStat);
        }
        /// <summary>
        /// Dispatches on element name to the matching reader. Unknown names, and readers that
        /// reject their element, give null, which ReadAbilityComponents leaves out.
        /// </summary>
        private static AbilityComponent ReadItemAbilityComponentFromXml(XElement xElement)
        {
            switch (xElement.Name.ToString())
            {
                case "damageComponent":
                    return ReadDamageAbilityComponentFromXml(xElement);
                case "statAlterationComponent":
                    return ReadStatAlterationAbilityComponent(xElement);
                case "drainComponent":
                    return ReadDrainAbilityComponentFromXml(xElement);
                case "critComponent":
                    return ReadCritModificationAbilityComponentFromXml(xElement);
                case "sizzleAttackComponent":
                    return ReadSizzleAttackAbilityComponent(xElement);
                case "sizzleStackComponent":
                    return ReadSizzleStackAbilityComponent(xElement);
                case "healingComponent":
                    return ReadHealingAbilityComponent(xElement);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Ability components live under a components child just as item components do, but they go
        /// through the ability dispatcher. An ability with no components element gets an empty
        /// list.
        /// </summary>
        private static List<AbilityComponent> ReadAbilityComponents(XContainer item)
        {
            var abilityComponents = new List<AbilityComponent>();
            var components = item.Element("components");
            if (components == null)
            {
                return abilityComponents;
            }
            foreach (var component in components.Elements())
            {
                var itemComponent = ReadItemAbilityComponentFromXml(component);
                if (itemComponent != null)
                {
                    abilityComponents.Add(itemComponent);
                }
            }
            return abilityComponents;
        }

        /// <summary>
        /// Applies one child of a saved CreatureStats element to the creature. Besides setting
        /// fields, poopCount and desire act on the game through PoopManager and DesireManager. Any
        /// name not listed is treated as a stat name by ReadStat.
        /// </summary>
        private static void ReadCreatureStat(TelleraMainGame game, XElement xEle, CreatureObject creature)
        {
            switch (xEle.Name.ToString())
            {
                case "name":
                    creature.Name = xEle.Value;
                    break;
                case "xp":
                    creature.SetXp(int.Parse(xEle.Value, CultureInfo.InvariantCulture));
                    break;
                case "demenor":
                    CreatureObject.Demenors demenor;
                    Enum.TryParse(xEle.Value, out demenor);
                    creature.Demenor = demenor;
                    break;
                case "hasGift":
                    creature.HasGift = bool.Parse(xEle.Value);
                    break;
                case "poopCount":
                    // NumberFormatInfo.InvariantInfo gives the same invariant parsing rules as the
                    // CultureInfo.InvariantCulture used elsewhere.
                    var poopAmount = int.Parse(xEle.Value, NumberFormatInfo.InvariantInfo);
                    PoopManager.AddPoop(game, creature, poopAmount);
                    break;
                case "desire":
                    // Only the game and the desire key are passed; the creature being read is not.
                    DesireManager.AddDesireBasedOnKey(game, xEle.Value);
                    break;
                default:
                    ReadStat(xEle, creature);
                    break;
            }
        }
        /// <summary>
        /// Matches the element name against the creature's stat keys and sets both maximum and
        /// current from the Max and Current attributes. Example: &lt;Hp Max="50" Current="30"/&gt;
        /// calls SetMaxAndCurrent(50, 30) on the Hp stat. A name with no matching stat, or a match
        /// lacking either attribute, leaves the creature unchanged. The search stops at the first
        /// match.
        /// </summary>
        private static void ReadStat(XElement xEle, CreatureObject creature)
        {
            var name = xEle.Name.ToString();
            foreach (var entry in creature.Stats)
            {
                if (entry.Key != name)
                {
                    continue;
                }
                var maxAmount = xEle.Attribute("Max");
                var currentAmount = xEle.Attribute("Current");
                if (currentAmount == null || maxAmount == null)
                {
                    return;
                }
                entry.Value.SetMaxAndCurrent(int.Parse(maxAmount.Value, CultureInfo.InvariantCulture), int.Parse(currentAmount.Value, CultureInfo.InvariantCulture));
                break;
            }
        }
        /// <summary>
        /// Resolves each child's text as an ability key through GameFileAccess.GetAbility. Document
        /// order is kept and keys that resolve to null are dropped. A missing skills element gives
        /// an empty list.
        /// </summary>
        private static List<ItemAbility> ReadCreatureAbilities(TelleraMainGame game, XElement creatureAbilities)
        {
            var abilities = new List<ItemAbility>();
            if (creatureAbilities == null)
            {
                return abilities;
            }
            foreach (var ability in creatureAbilities.Elements())
            {
                var abilityItem = GameFileAccess.GetAbility(game, ability.Value);
                if (abilityItem != null)
                {
                    abilities.Add(abilityItem);
                }
            }
            return abilities;
        }
        /// <summary>
        /// Builds the equipped list from CreatureEquippedSkills children, each naming an ability
        /// key and carrying a slot attribute. When that element is absent, the method returns
        /// before SetEquippedAbilities, so the creature's equipped set is left as it was. An
        /// element with no usable children sets an empty list.
        /// </summary>
        private static void SetEquippedAbilities(CreatureObject creature, XElement foundCreature)
        {
            var equippedAbilities = new List<ItemAbility>();
            var equippedSkills = foundCreature.Element("CreatureEquippedSkills");
            if (equippedSkills == null)
            {
                return;
            }
            foreach (var equippedAbilityXml in equippedSkills.Elements())
            {
                var equipAbility = ReadEquippedAbility(creature, equippedAbilityXml);
                if (equipAbility != null)
                {
                    equippedAbilities.Add(equipAbility);
                }
            }
            creature.SetEquippedAbilities(equippedAbilities);
        }
        /// <summary>
        /// Searches the creature's item inventory for an ability whose Key equals the element text,
        /// sets its slot from the slot attribute, and returns that same object. A matching ability
        /// without a slot attribute yields null. An unrecognised slot name sets the enum's zero
        /// value.
        /// </summary>
        private static ItemAbility ReadEquippedAbility(CreatureObject creature, XElement xEle)
        {
            foreach (var abilityItem in creature.GetItemInventory())
            {
                var ability = abilityItem as ItemAbility;
                if (ability == null)
                {
                    return null;
                }
                if (xEle.Value != ability.Key)
                {
                    continue;
                }
                var equipSlot = xEle.Attribute("slot");
                if (equipSlot == null)
                {
                    return null;
                }
                CreatureObject.EquipmentSlot slot;
                Enum.TryParse(equipSlot.Value, out slot);
                ability.EquippedSlot = slot;
                return ability;
            }
            return null;
        }
        /// <summary>
        /// Reads a creature buff from two parts. One is an optional timeActivated UTC time, which
        /// stays DateTime.MinValue when absent. The other is a stat-to-amount map built from every
        /// entry element at any depth under BuffComponents. Example: entries with targetStat="Str"
        /// amount="5" and targetStat="Def" amount="3" give {Str: 5, Def: 3}. A repeated targetStat
        /// throws from Dictionary.Add.
        /// </summary>
        public static CreatureBuff ReadBuffFromXml(XElement foundBuffComponent)
        {
            var targetStats = new Dictionary<string, int>();
            var timeElement = DateTime.MinValue;
            var timeActivated = foundBuffComponent.Element("timeActivated");
            if (timeActivated != null)
            {
                timeElement = TimeCalculator.ParseTimeUtc(timeActivated.Value);
            }
            var buffComponents = foundBuffComponent.Element("BuffComponents");
            if (buffComponents == null)
            {
                return null;
            }
            foreach (var buffComponent in buffComponents.Descendants("entry"))
            {
                var stat = buffComponent.Attribute("targetStat");
                if (stat == null)
                {
                    return null;
                }
                var targetStat = stat.Value;
                var amount = buffComponent.Attribute("amount");
                if (amount == null)
                {
                    return null;
                }
                var statAmount = int.Parse(amount.Value, CultureInfo.InvariantCulture);
                targetStats.Add(targetStat, statAmount);
            }
            return new CreatureBuff(targetStats, timeElement);
        }
        /// <summary>
        /// Maps an item component element to its type by name. Cure, fed and hp components carry
        /// only a count from the amount attribute. A scrollComponent's text becomes a
        /// VirusItemComponent, and unknown names give null.
        /// </summary>
        public static ItemComponent ReadComponent(XElement xElement)
        {
            switch (xElement.Name.ToString())
            {
                case "cureComponent":
                    return new CureItemComponent(ReadComponentAmount(xElement));
                case "fedComponent":
                    return new FedItemComponent(ReadComponentAmount(xElement));
                case "hpComponent":
                    return new HpItemComponent(ReadComponentAmount(xElement));
                case "buffComponent":
                    // ReadBuffFromXml returns null when BuffComponents is missing or an entry
                    // lacks targetStat or amount; the component is then skipped like an unknown one.
                    var buff = ReadBuffFromXml(xElement);
                    // Only the buff's stat map is kept; the activation time read by
                    // ReadBuffFromXml is not passed to BuffItemComponent.
                    return buff == null ? null : new BuffItemComponent(buff.BuffDictionary);
                case "scrollComponent":
                    return new VirusItemComponent(xElement.Value);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Builds an item from a definition element. Key and itemType are required, and itemAmount
        /// defaults to 1. Egg, virus, tonic and recipe types go to their generator-based readers;
        /// every other type is built directly from the element's children.
        /// </summary>
        public static Item ReadItemFromXml(TelleraMainGame game, XElement item)
        {
            var itemKey = item.Attribute("Key");
            if (itemKey == null)
            {
                return null;
            }
            var key = itemKey.Value;
            var amount = 1;
            var itemAmount = item.Element("itemAmount");
            if (itemAmount != null)
            {
                amount = int.Parse(itemAmount.Value, CultureInfo.InvariantCulture);
            }
            var itemType = item.Element("itemType");
            if (itemType == null)
            {
                return null;
            }
            Item.ItemTypes itemEnumType;
            // Text that names no member leaves itemEnumType at the enum's zero value, and that
            // value is switched on like any parsed one.
            Enum.TryParse(itemType.Value, out itemEnumType);
            switch (itemEnumType)
            {
                case Item.ItemTypes.Egg:
                    return ReadEgg(game, item, amount);
                case Item.ItemTypes.Virus:
                    return ReadVirus(game, item, amount);
                case Item.ItemTypes.Tonic:
                    return ReadTonic(game, item, amount);
                case Item.ItemTypes.Recipe:
                    return ReadItemRecipe(game, item, amount);
                default:
                    // Children are applied in document order, so a property that appears twice
                    // takes its later value. Components are then read separately, and amount is
                    // set last.
                    var returnItem = new Item(game, key);
                    foreach (var itemProperty in item.Elements())
                    {
                        ReadItemProperties(game, itemProperty, returnItem);
                    }
                    var components = ReadItemComponents(item);
                    returnItem.SetItemComponents(components);
                    returnItem.Amount = amount;
                    return returnItem;
            }
        }
        /// <summary>
        /// Builds an ability definition. Key, name, texture, description and level are required,
        /// and the reader returns null if any is absent. subTitle, subDescription, goldValue
        /// (default 1) and hitChance (default 0.99) are optional. The texture is passed on as a key
        /// string rather than resolved against game.Textures here.
        /// </summary>
        public static ItemAbility ReadItemAbility(TelleraMainGame game, XElement item)
        {
            var itemKey = item.Attribute("Key");
            if (itemKey == null)
            {
                return null;
            }

            var key = itemKey.Value;
            var name = item.Element("name");
            if (name == null)
            {
                return null;
            }
            var itemName = name.Value;

            var subTitle = "";
            var subtitleElement = item.Element("subTitle");
            if (subtitleElement != null)
            {
                subTitle = subtitleElement.Value;
            }

            var textureKey = item.Element("texture");
            if (textureKey == null)
            {
                return null;
            }
            var texture = textureKey.Value;
            var descriptionElement = item.Element("description");
            if (descriptionElement == null)
            {
                return null;
            }
            var description = descriptionElement.Value;
            var subDescription = "";

            var subDescriptionElement = item.Element("subDescription");
            if (subDescriptionElement != null)
            {
                subDescription = subDescriptionElement.Value;
            }
            var goldValue = 1;
            var goldElement = item.Element("goldValue");
            if (goldElement != null)
            {
                goldValue = int.Parse(goldElement.Value, CultureInfo.InvariantCulture);
            }
            var levelElement = item.Element("level");
            if (levelElement == null)
            {
                return null;
            }
            var level = int.Parse(levelElement.Value, CultureInfo.InvariantCulture);
            var chance = 0.99f;
            var chanceElement = item.Element("hitChance");
            if (chanceElement != null)
            {
                chance = float.Parse(chanceElement.Value, CultureInfo.InvariantCulture);
            }
            var abilityComponents = ReadAbilityComponents(item);

            // Components are read before construction and passed in; the subtitle and
            // subdescription are applied afterwards as properties.
            var ability = new ItemAbility(game, key, itemName, texture, description, goldValue, level, chance,
                abilityComponents);

            // SubDescription is assigned only when non-empty, so otherwise it keeps whatever the
            // constructor gave it. SubTitle below is assigned on both branches and ends up as the
            // read text or "".
            if (!string.IsNullOrEmpty(subDescription))
            {
                ability.SubDescription = subDescription;
            }
            if (!string.IsNullOrEmpty(subTitle))
            {
                ability.SubTitle = subTitle;
            }
            else
            {
                ability.SubTitle = "";
            }
            return ability;
        }
        /// <summary>
        /// Maps a badge component element to its type. Most carry a single float parsed from the
        /// element text. Several types share one class and differ by a second argument: the timer
        /// and xp types take "Fed", "Hygine" or "Battle", and loot takes true for battle or false
        /// for adventure. Unknown names return null.
        /// </summary>
        public static BadgeComponent ReadBadgeComponent(XElement xEle)
        {
            switch (xEle.Name.ToString())
            {
                case "gold":
                    return new BadgeComponentGold(float.Parse(xEle.Value, CultureInfo.InvariantCulture));
                case "timerFed":
                    return new BadgeComponentTimer(float.Parse(xEle.Value, CultureInfo.InvariantCulture), "Fed");
                case "timerHygine":
                    return new BadgeComponentTimer(float.Parse(xEle.Value, CultureInfo.InvariantCulture), "Hygine");
                case "xpBattle":
                    return new BadgeComponentXpGain(float.Parse(xEle.Value, CultureInfo.InvariantCulture), "Battle");
                case "xpFed":
                    return new BadgeComponentXpGain(float.Parse(xEle.Value, CultureInfo.InvariantCulture), "Fed");
                case "xpHygine":
                    return new BadgeComponentXpGain(float.Parse(xEle.Value, CultureInfo.InvariantCulture), "Hygine");
                case "lootBattle":
                    return new BadgeComponentLootGain(float.Parse(xEle.Value, CultureInfo.InvariantCulture), true);
                case "lootAdventure":
                    return new BadgeComponentLootGain(float.Parse(xEle.Value, CultureInfo.InvariantCulture), false);
                case "enemyAttack":
                    return new BadgeComponentEnemyAttack(float.Parse(xEle.Value, CultureInfo.InvariantCulture));
                case "enemyDefence":
                    return new BadgeComponentEnemyDefence(float.Parse(xEle.Value, CultureInfo.InvariantCulture));
                case "enemyLevel":
                    return new BadgeComponentEnemyLevel(float.Parse(xEle.Value, CultureInfo.InvariantCulture));
                case "statComponent":
                    // Collects targetStat children that carry both Name and Value; other children
                    // and incomplete ones are skipped. Value is parsed as an int even though the
                    // dictionary holds floats, so "2" works but "1.5" throws FormatException. A
                    // repeated Name throws from Dictionary.Add.
                    var statDict = new Dictionary<string, float>();
                    foreach (var targetStat in xEle.Elements())
                    {
                        if (targetStat.Name != "targetStat")
                        {
                            continue;
                        }
                        var nameElement = targetStat.Attribute("Name");
                        var valueElement = targetStat.Attribute("Value");
                        if (nameElement == null || valueElement == null)
                        {
                            continue;
                        }
                        var amount = int.Parse(valueElement.Value, CultureInfo.InvariantCulture);
                        statDict.Add(nameElement.Value, amount);
                    }
                    return new BadgeComponentEnemyStats(statDict);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Builds a badge definition. Key, name, texture and description are required; rarity,
        /// activation texts, unlock condition and components are optional. The texture key is
        /// resolved against game.Textures at this point.
        /// </summary>
        public static ItemBadge ReadBadgeFromXml(TelleraMainGame game, XElement node)
        {
            var nodeKey = node.Attribute("Key");
            if (nodeKey == null)
            {
                return null;
            }

            var key = nodeKey.Value;
            var nodeName = node.Element("name");
            if (nodeName == null)
            {
                return null;
            }
            var name = nodeName.Value;
            var textureElement = node.Element("texture");
            if (textureElement == null)
            {
                return null;
            }
            var textureKey = textureElement.Value;

            // Common holds only when no rarity element exists; unrecognised rarity text sets the
            // enum's zero value.
            var rarity = Item.ItemRarity.Common;
            var nodeRarity = node.Element("rarity");
            if (nodeRarity != null)
            {
                Enum.TryParse(nodeRarity.Value, out rarity);
            }
            var nodeDescription = node.Element("description");
            if (nodeDescription == null)
            {
                return null;
            }
            var description = nodeDescription.Value;

            var activationTextNegative = "";
            var nodeActivationTextNeg = node.Element("activationTextNegative");
            if (nodeActivationTextNeg != null)
            {
                activationTextNegative = nodeActivationTextNeg.Value;
            }

            var activationTextPositive = "";
            var nodeActivationTextPos = node.Element("activationTextPositive");
            if (nodeActivationTextPos != null)
            {
                activationTextPositive = nodeActivationTextPos.Value;
            }

            // Every unlockCondition at any depth is visited, and target and amount are overwritten
            // independently, so the last condition to supply each one wins. Example: a condition
            // with target A and amount 5, followed by one with only target B, gives target B and
            // amount 5. With no conditions, the badge gets "" and 0.
            var uTarget = "";
            var amount = 0;
            foreach (var unlockCondition in node.Descendants("unlockCondition"))
            {
                var target = unlockCondition.Element("target");
                if (target != null)
                {
                    uTarget = target.Value;
                }
                var amountElement = unlockCondition.Element("amount");
                if (amountElement != null)
                {
                    amount = int.Parse(amountElement.Value, CultureInfo.InvariantCulture);
                }
            }

            var components = new List<BadgeComponent>();
            var nodeComponents = node.Element("components");
            if (nodeComponents != null)
            {
                foreach (var component in nodeComponents.Elements())
                {
                    var itemComponent = ReadBadgeComponent(component);
                    if (itemComponent != null)
                    {
                        components.Add(itemComponent);
                    }
                }
            }
            return new ItemBadge(game, key, name, game.Textures[textureKey], description, rarity,
                activationTextNegative, activationTextPositive, uTarget, amount, components);
        }
        /// <summary>
        /// Builds a creature definition; Key, species and archetype are required and the rest is
        /// optional. The archetype element sets the default archetype, archetypePool lists
        /// alternatives and skillPool lists ability keys. idlePositionAlteration, creatureCentre
        /// and five frame elements describe placement and animation.
        /// </summary>
        public static CreatureObject ReadCreatureFromXml(TelleraMainGame game, XElement foundCreature)
        {
            var keyElement = foundCreature.Attribute("Key");
            if (keyElement == null)
            {
                return null;
            }
            var key = keyElement.Value;
            var speciesElement = foundCreature.Element("species");
            if (speciesElement == null)
            {
                return null;
            }
            var species = speciesElement.Value;
            var archetypeElement = foundCreature.Element("archetype");
            if (archetypeElement == null)
            {
                return null;
            }
            CreatureObject.Archetypes defaultArchType;
            Enum.TryParse(archetypeElement.Value, out defaultArchType);
            var archetypes = new List<CreatureObject.Archetypes>();
            // Only archetype elements inside archetypePool are collected here; the top-level
            // archetype read above is not added unless the pool repeats it. Unrecognised text adds
            // the enum's zero value rather than being skipped.
            foreach (var archX in foundCreature.Descendants("archetypePool").SelectMany(x => x.Descendants("archetype")))
            {
                CreatureObject.Archetypes type;
                Enum.TryParse(archX.Value, out type);
                archetypes.Add(type);
            }
            // The list holds whatever GetAbility returns for each skill element, one entry per
            // element, in document order.
            var abilityList = foundCreature.Descendants("skillPool").SelectMany(x => x.Descendants("skill")).Select(y => GameFileAccess.GetAbility(game, y.Value)).ToList();
            var idleAlteration = Vector2.Zero;
            var idlePositionAlterationElement = foundCreature.Element("idlePositionAlteration");
            if (idlePositionAlterationElement != null)
            {
                var xAltElement = idlePositionAlterationElement.Attribute("X");
                var yAltElement = idlePositionAlterationElement.Attribute("Y");
                // Both X and Y are needed, and each is parsed as an integer before being stored in
                // the float vector, so "2.5" throws. If either is absent, the offset stays
                // Vector2.Zero.
                if (xAltElement != null && yAltElement != null)
                {
                    idleAlteration.X = int.Parse(xAltElement.Value, CultureInfo.InvariantCulture);
                    idleAlteration.Y = int.Parse(yAltElement.Value, CultureInfo.InvariantCulture);
                }
            }
            var centre = 1.00f;
            var centreElement = foundCreature.Element("creatureCentre");
            if (centreElement != null)
            {
                centre = float.Parse(centreElement.Value, CultureInfo.InvariantCulture);
            }

            // Holds ten entries: a frame size and a frame count for each of the idle, attack, back
            // idle, back attack and dead animations. All are Points keyed by fixed strings that
            // CreatureObject receives. A missing frames element gives Point.Zero for both of its
            // entries.
            var atlasFrameSize = new Dictionary<string, Point>
            {
                {"frameSizeIdle",          ParseFrameSize(foundCreature.Element("idleFrames")) },
                {"frameNumberIdle",        ParseFrameNumber(foundCreature.Element("idleFrames"))},
                {"frameSizeAttack",        ParseFrameSize(foundCreature.Element("attackFrames"))},
                {"frameNumberAttack",      ParseFrameNumber(foundCreature.Element("attackFrames")) },
                {"frameSizeBackIdle",      ParseFrameSize(foundCreature.Element("backIdleFrames"))},
                {"frameNumberBackIdle",    ParseFrameNumber(foundCreature.Element("backIdleFrames"))},
                {"frameSizeBackAttack",    ParseFrameSize(foundCreature.Element("backAttackFrames"))},
                {"frameNumberBackAttack",  ParseFrameNumber(foundCreature.Element("backAttackFrames"))},
                {"frameSizeDead",          ParseFrameSize(foundCreature.Element("deadFrames"))},
                {"frameNumberDead",        ParseFrameNumber(foundCreature.Element("deadFrames"))}

            };
            // Every creature built here starts with the fixed name "Grumple". A saved name element
            // replaces it when ReadCreatureStat runs on the creature.
            return new CreatureObject(game, key, species, defaultArchType, archetypes, abilityList, atlasFrameSize)
            {
                Name = "Grumple",
                CreatureCentre = centre,
                CreatureIdlePositionAlteration = idleAlteration
            };
        }
        private static Point ParseFrameSize(XContainer xEle)
        {
            return ParseFramePoint(xEle, "size");
        }   
        private static Point ParseFrameNumber(XContainer xEle)
        {
            return ParseFramePoint(xEle, "number");
        }
        /// <summary>
        /// Reads the X and Y attributes of the named child as integers. Example: idleFrames holding
        /// &lt;size X="64" Y="64"/&gt; and &lt;number X="4" Y="1"/&gt; gives (64, 64) for the size
        /// and (4, 1) for the count. A missing child, or a missing X or Y, gives Point.Zero.
        /// </summary>
        private static Point ParseFramePoint(XContainer xEle, string target)
        {
            // A missing frames element (xEle null) gives Point.Zero like a missing child.
            var sizeElement = xEle?.Element(target);
            if (sizeElement == null)
            {
                return Point.Zero;
            }
            var sizeX = sizeElement.Attribute("X");
            var sizeY = sizeElement.Attribute("Y");
            if (sizeX == null || sizeY == null)
            {
                return Point.Zero;
            }
            return new Point(int.Parse(sizeX.Value, CultureInfo.InvariantCulture), int.Parse(sizeY.Value, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Restores a saved creature from a Creature child that must hold CreatureStats and
        /// CreatureSkills. The base creature comes from GameFileAccess.GetCreature, using the Key
        /// attribute of CreatureStats. Saved values are then applied in order: stats and other
        /// fields, an optional buff, the ability inventory, and last the equipped abilities. The
        /// equipped abilities are looked up in the creature's item inventory as it stands after the
        /// earlier steps.
        /// </summary>
        public static CreatureObject ReadSavedCreature(TelleraMainGame game, XElement data)
        {
            if (data == null)
            {
                return null;
            }
            var creature = data.Element("Creature");
            if (creature == null)
            {
                return null;
            }
            var creatureElements = new List<string> { "CreatureStats", "CreatureSkills" };

            if (CheckIfImportantElementsAreNull(creature, creatureElements))
            {
                return null;
            }
            var creatureStats = creature.Element("CreatureStats");
            if (creatureStats == null)
            {
                return null;
            }
            var creatureKeyElement = creatureStats.Attribute("Key");
            if (creatureKeyElement == null)
            {
                return null;
            }
            var creatureKey = creatureKeyElement.Value;
            var creatureObj = GameFileAccess.GetCreature(game, creatureKey);
            // Every child of CreatureStats is applied, including the name, xp, poopCount and
            // desire entries, so this loop can also change game state through the managers.
            foreach (var savedCreatureStats in creatureStats.Elements())
            {
                ReadCreatureStat(game, savedCreatureStats, creatureObj);
            }
            var buffComponent = creature.Element("buffComponent");
            if (buffComponent != null)
            {
                var buff = ReadBuffFromXml(buffComponent);
                creatureObj.AttachBuff(buff);
            }
            var creatureSkills = creature.Element("CreatureSkills");
            var skills = ReadCreatureAbilities(game, creatureSkills);
            creatureObj.SetAbilityInventory(skills);
            SetEquippedAbilities(creatureObj, creature);
            return creatureObj;
        }


        /// <summary>
        /// Restores the player from a saved element that must contain gold, UnlockedPins and
        /// Inventory children. A new UserObject receives each child through ReadUserInfo, which
        /// ignores names it does not handle, such as Inventory. The inventory is then read and set
        /// separately. UserStats is not read here; ReadUserStats is a separate call.
        /// </summary>
        public static UserObject ReadSavedUser(TelleraMainGame game, XElement data)
        {
            if (data == null)
            {
                return null;
            }
            var userElements = new List<string> { "gold", "UnlockedPins", "Inventory" };
            if (CheckIfImportantElementsAreNull(data, userElements))
            {
                return null;
            }
            var user = new UserObject(game);
            foreach (var savedUserInfo in data.Elements())
            {
                ReadUserInfo(game, user, savedUserInfo);
            }
            var inventory = data.Element("Inventory");
            if (inventory == null)
            {
                return null;
            }
            var userInventory = ReadSavedInventory(game, inventory);
            user.SetItemInventory(userInventory);
            return user;
        }
        /// <summary>
        /// Loads saved counters into UserStats' static collections: stat values, timers as UTC
        /// times, defeated-creature counts and found location ids. Each of the four sections is
        /// optional, and entries missing either attribute are skipped. Values go in through each
        /// collection's Add, and nothing here clears what the collections already hold.
        /// </summary>
        public static void ReadUserStats(XElement data)
        {
            if (data == null)
            {
                return;
            }
            var userStatsElement = data.Element("UserStats");
            if (userStatsElement != null)
            {
                foreach (var userStat in userStatsElement.Elements())
                {
                    var statKeyElement = userStat.Attribute("StatKey");
                    var statValueElement = userStat.Attribute("StatValue");
                    if (statKeyElement != null && statValueElement != null)
                    {
                        UserStats.UserStatsDictionary.Add(statKeyElement.Value, int.Parse(statValueElement.Value, CultureInfo.InvariantCulture));
                    }
                }
            }

            var userTimers = data.Element("UserTimers");
            if (userTimers != null)
            {
                foreach (var timerElement in userTimers.Elements())
                {
                    var statKeyElement = timerElement.Attribute("StatKey");
                    var statValueElement = timerElement.Attribute("StatValue");
                    if (statKeyElement != null && statValueElement != null)
                    {
                        UserStats.UserTimerDictionary.Add(statKeyElement.Value, TimeCalculator.ParseTimeUtc(statValueElement.Value));
                    }
                }
            }

            var creaturesDefeated = data.Element("CreaturesDefeated");
            if (creaturesDefeated != null)
            {
                foreach (var creatures in creaturesDefeated.Elements())
                {
                    var keyElement = creatures.Attribute("CreatureKey");
                    var valueElement = creatures.Attribute("CreatureValue");
                    if (keyElement != null && valueElement != null)
                    {
                        UserStats.CreaturesDefeated.Add(keyElement.Value, int.Parse(valueElement.Value, CultureInfo.InvariantCulture));
                    }
                }
            }

            var locationsFound = data.Element("LocationsFound");
            if (locationsFound != null)
            {
                foreach (var locations in locationsFound.Elements())
                {
                    // Each LocationsFound child's text is parsed as a long id; unlike the other
                    // three sections, no attributes are involved.
                    UserStats.LocationsFound.Add(long.Parse(locations.Value, CultureInfo.InvariantCulture));
                }
            }
        }
        /// <summary>
        /// Applies one child of the saved user element. Gold and name are set directly, and
        /// userIcon is resolved to a badge by key. Each UnlockedPins child is restored through
        /// ReadSavedBadge. Each Recipes child adds its Key attribute to the recipe list, and
        /// children without one are skipped. Other names are ignored.
        /// </summary>
        public static void ReadUserInfo(TelleraMainGame game, UserObject user, XElement xEle)
        {
            switch (xEle.Name.ToString())
            {
                case "gold":
                    user.SetGold(int.Parse(xEle.Value, CultureInfo.InvariantCulture));
                    break;
                case "name":
                    user.Name = xEle.Value;
                    break;
                case "userIcon":
                {
                    var pin = GameFileAccess.GetBadge(game, xEle.Value);
                    user.SetUserIcon(pin);
                    break;
                }
                case "UnlockedPins":
                {
                    foreach (var savedBadge in xEle.Elements())
                    {
                        ReadSavedBadge(game, user, savedBadge);
                    }
                    break;
                }
                case "Recipes":
                {
                    foreach (var recipe in xEle.Elements())
                    {
                        var nameElement = recipe.Attribute("Key");
                        if (nameElement == null)
                        {
                            continue;
                        }
                        user.AddToRecipeList(nameElement.Value);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Every saved pin is first unlocked by its text. It is toggled on only when an Activated
        /// attribute is present and parses as true, so a child with Activated="false" is unlocked
        /// but not activated. The badge to toggle is fetched by the same key through
        /// GameFileAccess.GetBadge.
        /// </summary>
        private static void ReadSavedBadge(TelleraMainGame game, UserObject user, XElement xEle)
        {
            var badgeKey = xEle.Value;
            user.UnlockBadge(badgeKey);
            var activated = xEle.Attribute("Activated");
            if (activated == null)
            {
                return;
            }
            if (!bool.Parse(activated.Value))
            {
                return;
            }
            var badgeToActivate = GameFileAccess.GetBadge(game, badgeKey);
            user.ToggleBadge(badgeToActivate);
        }
        /// <summary>
        /// Applies one child of a saved shop. Inventory replaces the shop's items, and refreshShop
        /// sets the static ShopManager.RefreshShop flag, which is shared rather than held by this
        /// shop. Other names are ignored.
        /// </summary>
        private static void ReadShopInfo(TelleraMainGame game, NpcObject shop, XElement xEle)
        {
            switch (xEle.Name.ToString())
            {
                case "Inventory":
                    var inventory = ReadSavedInventory(game, xEle);
                    shop.SetItemInventory(inventory);
                    break;
                case "refreshShop":
                    ShopManager.RefreshShop = bool.Parse(xEle.Value);
                    break;
            }
        }
        /// <summary>
        /// Creates a fresh NpcObject and passes every child through ReadShopInfo. Unlike the user
        /// reader, no children are required, so an empty element gives a shop holding whatever its
        /// constructor set.
        /// </summary>
        public static NpcObject ReadSavedShop(TelleraMainGame game, XElement data)
        {
            if (data == null)
            {
                return null;
            }
            var shop = new NpcObject(game);
            foreach (var savedShopInfo in data.Elements())
            {
                ReadShopInfo(game, shop, savedShopInfo);
            }
            return shop;
        }
        /// <summary>
        /// Reads only children named item, in document order, and leaves out any that read as null.
        /// A null element gives an empty list.
        /// </summary>
        public static List<Item> ReadSavedInventory(TelleraMainGame game, XElement xEle)
        {
            var inventory = new List<Item>();
            if (xEle == null)
            {
                return inventory;
            }
            // An exception while reading an item is swallowed, so a malformed item drops only
            // itself and the items after it are still read.
            foreach (var savedItem in xEle.Elements("item"))
            {
                try
                {
                    var item = ReadSavedItem(game, savedItem);
                    if (item != null)
                    {
                        inventory.Add(item);
                    }
                }
                catch
                {
                    // ignored
                }
            }
            return inventory;
        }
        /// <summary>
        /// Unlike ReadItemFromXml, saved ability, food and plain items are fetched from
        /// GameFileAccess by Key instead of being rebuilt from the element. Eggs, recipes, tonics
        /// and viruses go through the generator readers. Any other type, or a reader that yields
        /// null, drops the item. itemAmount (default 1) is applied at the end to every kind, so
        /// fetched items carry the saved count.
        /// </summary>
        private static Item ReadSavedItem(TelleraMainGame game, XElement item)
        {
            Item itemToReturn = null;
            var itemKey = item.Attribute("Key");
            if (itemKey == null)
            {
                return null;
            }
            var key = itemKey.Value;
            var amount = 1;
            var amountElement = item.Element("itemAmount");
            if (amountElement != null)
            {
                amount = int.Parse(amountElement.Value, CultureInfo.InvariantCulture);
            }
            var itemType = item.Element("itemType");
            if (itemType == null)
            {
                return null;
            }
            Item.ItemTypes type;
            Enum.TryParse(itemType.Value, out type);
            switch (type)
            {
                case Item.ItemTypes.Ability:
                    itemToReturn = GameFileAccess.GetAbility(game, key);
                    break;
                case Item.ItemTypes.Egg:
                    itemToReturn = ReadEgg(game, item, amount);
                    break;
                case Item.ItemTypes.Food:
                    itemToReturn = GameFileAccess.GetFood(game, key);
                    break;
                case Item.ItemTypes.Item:
                    itemToReturn = GameFileAccess.GetItem(game, key);
                    break;
                case Item.ItemTypes.Recipe:
                    itemToReturn = ReadItemRecipe(game, item, amount);
                    break;
                case Item.ItemTypes.Tonic:
                    itemToReturn = ReadTonic(game, item, amount);
                    break;
                case Item.ItemTypes.Virus:
                    itemToReturn = ReadVirus(game, item, amount);
                    break;
            }
            if (itemToReturn == null)
            {
                return null;
            }
            itemToReturn.Amount = amount;
            return itemToReturn;
        }
        /// <summary>
        /// Always returns a RebattleCreature, never null. If creatureKey or creatureArchetype is
        /// absent, this method sets none of its fields. Otherwise it sets Key, Level and Archetype
        /// together; Level is 0 when creatureLevel is absent, and Archetype is kept as plain text.
        /// </summary>
        public static RebattleCreature ReadSavedBattleCreatureFromXml(TelleraMainGame game, XElement xEle)
        {
            var rebattleCreature = new RebattleCreature();

            var creatureKey = xEle.Element("creatureKey");
            if (creatureKey == null)
            {
                return rebattleCreature;
            }
            var key = creatureKey.Value;

            var level = 0;
            var levelElement = xEle.Element("creatureLevel");
            if (levelElement != null)
            {
                level = int.Parse(levelElement.Value, CultureInfo.InvariantCulture);
            }
            var archetypeElement = xEle.Element("creatureArchetype");
            if (archetypeElement == null)
            {
                return rebattleCreature;
            }
            var archetype = archetypeElement.Value;
            rebattleCreature.Key = key;
            rebattleCreature.Level = level;
            rebattleCreature.Archetype = archetype;
            return rebattleCreature;
        }
        
        
        /// <summary>
        /// Resolves a recipe's result from its Type and Key attributes, both expected on the
        /// element. Food and Item types are fetched from GameFileAccess by key. For Tonic, the key
        /// is parsed as a stat type and a Common tonic of that stat is generated. Any other type
        /// gives null.
        /// </summary>
        private static Item ReadCraftingRecipeOutputItem(TelleraMainGame game, XElement xEle)
        {
            Item outputItem = null;
            Item.ItemTypes itemType;
            Enum.TryParse(xEle.Attribute("Type").Value, out itemType);
            var key = xEle.Attribute("Key").Value;
            switch (itemType)
            {
                case Item.ItemTypes.Food:
                    outputItem = GameFileAccess.GetFood(game, key);
                    break;
                case Item.ItemTypes.Item:
                    outputItem = GameFileAccess.GetItem(game, key);
                    break;
                case Item.ItemTypes.Tonic:
                    CreatureStat.StatTypes tonicType;
                    // A key that names no stat type becomes the zero value of StatTypes.
                    Enum.TryParse(key, out tonicType);
                    outputItem = TonicGenerator.GenerateTonic(game, Item.ItemRarity.Common, tonicType);
                    break;
            }
            return outputItem;
        }

        /// <summary>
        /// Builds a crafting recipe from ingredients and result children. Each ingredient element
        /// carries Key and Amount attributes, with amounts parsed as decimal; for example, &lt;item
        /// Key="wood" Amount="2.5"/&gt; maps wood to 2.5. If result appears more than once, the
        /// last wins; with none, the recipe gets a null output item. Other child names are ignored.
        /// </summary>
        public static CraftingRecipe ReadRecipe(TelleraMainGame game, XElement recipe)
        {
            Item outputItem = null;
            var requiredItems = new Dictionary<string, decimal>();
            foreach (var recipeElement in recipe.Elements())
            {
                switch (recipeElement.Name.ToString())
                {
                    case "ingredients":
                        foreach (var item in recipeElement.Elements())
                        {
                            var key = item.Attribute("Key").Value;
                            var amount = item.Attribute("Amount").Value;
                            // Each ingredient key may appear only once.
                            requiredItems.Add(key, decimal.Parse(amount, CultureInfo.InvariantCulture));
                        }
                        break;
                    case "result":
                        outputItem = ReadCraftingRecipeOutputItem(game, recipeElement);
                        break;
                }
            }
            return new CraftingRecipe(requiredItems, outputItem);
        }
    }
}
