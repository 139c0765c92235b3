/*
 * Loads the game's XML data for abilities, badges, creatures, foods, items and recipes, and turns
 * entries into game objects by matching their Key attribute. Each document sits in a public static
 * field that is filled when the class is first used. Every lookup asks GameReadWrite for its
 * document again when that field is null, so setting a field to null forces a reload on the next
 * call. The private GetAllKeys helpers build the key lists. The "All" methods pass those keys one
 * at a time to the single-entry getters, which give the matched element to ReadFromXml for
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using static Tellera.GameFramework.GameHost;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.DataAccess
{
    public static class GameFileAccess
    {
        public const string GameFileName = "GameData.dat";
        public const string UserFileName = "UserData.dat";
        public const string ShopFileName = "ShopData.dat";
        /// <summary>
        /// Folder prefix shared by the XML paths below, so the item file is requested as
        /// Data/Items.xml.
        /// </summary>
        private const string GameFileRoot = "Data/";
        private const string AbilityFileName = GameFileRoot + "Abilities.xml";
        private const string BadgeFileName = GameFileRoot + "Badges.xml";
        private const string CreatureFileName = GameFileRoot + "Creatures.xml";
        private const string FoodFileName = GameFileRoot + "Foods.xml";
        private const string ItemFileName = GameFileRoot + "Items.xml";
        private const string RecipeFileName = GameFileRoot + "Recipes.xml";
        /// <summary>
        /// These fields are filled during static initialization in declaration order. The methods
        /// below treat a null field as not yet loaded and request the document again.
        /// </summary>
        public static XDocument AbilityXml = GameReadWrite.GetDocument(AbilityFileName);
        public static XDocument BadgeXml = GameReadWrite.GetDocument(BadgeFileName);
        public static XDocument CreatureXml = GameReadWrite.GetDocument(CreatureFileName);
        public static XDocument FoodXml = GameReadWrite.GetDocument(FoodFileName);
        public static XDocument ItemXml = GameReadWrite.GetDocument(ItemFileName);
        public static XDocument RecipieXml = GameReadWrite.GetDocument(RecipeFileName);

        /// <summary>
        /// Collects the Key attribute of every element named target at any depth, skipping elements
        /// that have no Key. Any exception while querying, including one from a null container,
        /// gives an empty list instead of propagating.
        /// </summary>
        private static List<string> GetAllKeys(XContainer xDoc, string target)
        {
            try
            {
                return (
                    from element in xDoc.Descendants(target)
                    let foundKey = element.Attribute("Key")
                    where foundKey != null
                    select foundKey.Value).ToList();
            }
            catch
            {
                return new List<string>();
            }
        }

        private static List<string> GetAllKeys(XDocument xDoc, string target,
            Item.ItemRarity targetRarity)
        {
            try
            {
                if (xDoc.Root == null) return new List<string>();

                // Unlike the overload above, this searches only direct children of the root. An
                // element counts only if it has both a Key attribute and a rarity child whose text
                // equals targetRarity's enum name exactly, case included. A document without a
                // root, or any exception, gives an empty list.
                return (
                    from element in xDoc.Root.Elements(target)
                    let foundKey = element.Attribute("Key")
                    let foundRarity = element.Element("rarity")
                    where foundKey != null & foundRarity != null
                    where foundRarity.Value == targetRarity.ToString()
                    select foundKey.Value).ToList();
            }
            catch
            {
                return new List<string>();
            }
        }

        private static List<string> GetAllItemKeys()
        {
            CheckGameFiles();
            return GetAllKeys(ItemXml, "item");
        }

        /// <summary>
        /// Food entries also use the element name item, so the food and item key lists differ only
        /// in the document they are read from.
        /// </summary>
        private static List<string> GetAllFoodKeys()
        {
            CheckGameFiles();
            return GetAllKeys(FoodXml, "item");
        }

        /// <summary>
        /// Reloads only the item and food documents. The other documents are null-checked
        /// separately in each method that uses them.
        /// </summary>
        private static void CheckGameFiles()
        {
            if (ItemXml == null)
                ItemXml = GameReadWrite.GetDocument(ItemFileName);
            if (FoodXml == null)
                FoodXml = GameReadWrite.GetDocument(FoodFileName);
        }

        /// <summary>
        /// Finds the first direct child of the chosen document's root, whatever its element name,
        /// whose Key equals itemKey, and parses it as an item. Returns null when no child matches.
        /// </summary>
        private static Item GetItemBasic(TelleraMainGame game, string itemKey, Item.ItemTypes itemType)
        {
            // Starts as an empty document with no root, so an itemType other than Food or Item
            // falls through the switch and the method returns null.
            XDocument xDocument = new XDocument();

            CheckGameFiles();


            switch (itemType)
            {
                case Item.ItemTypes.Food:
                    xDocument = FoodXml;
                    break;
                case Item.ItemTypes.Item:
                    xDocument = ItemXml;
                    break;
            }

            if (xDocument.Root == null)
                return null;

            foreach (XElement element in xDocument.Root.Elements())
            {
                var foundKey = element.Attribute("Key");
                if (foundKey == null || foundKey.Value != itemKey)
                    continue;

                return ReadFromXml.ReadItemFromXml(game, element);
            }

            return null;
        }

        public static List<string> GetAllCreatureKeys(GameHost game)
        {
            if (CreatureXml == null)
                CreatureXml = GameReadWrite.GetDocument(CreatureFileName);

            return GetAllKeys(CreatureXml, "creature");
        }

        /// <summary>
        /// Returns the Key of the first creature whose species text equals creatureSpecies exactly
        /// (ordinal, case-sensitive). A matching creature without a Key is passed over and the
        /// search goes on. Returns null when nothing matches.
        /// </summary>
        public static string GetCreatureKeyBasedOnSpecies(string creatureSpecies)
        {
            if (CreatureXml == null)
                CreatureXml = GameReadWrite.GetDocument(CreatureFileName);

            if (CreatureXml.Root == null)
                return null;

            foreach (XElement speciesElement in CreatureXml.Root.Elements("creature"))
            {
                XElement element = speciesElement.Element("species");
                if (element == null)
                    continue;
                string currentSpecies = element.Value;

                if (creatureSpecies != currentSpecies)
                    continue;

                XAttribute attribute = speciesElement.Attribute("Key");
                if (attribute != null)
                    return attribute.Value;
            }
            return null;
        }

        /// <summary>
        /// Reverse of the lookup above. The first creature with a matching Key that also has a
        /// species child supplies the result, so if a keyed entry lacks species, a later entry with
        /// the same Key answers instead.
        /// </summary>
        public static string GetCreatureSpeciesBasedOnKey(string creatureKey)
        {
            if (CreatureXml == null)
                CreatureXml = GameReadWrite.GetDocument(CreatureFileName);

            if (CreatureXml.Root == null)
                return null;

            foreach (XElement speciesElement in CreatureXml.Root.Elements("creature"))
            {
                var foundKey = speciesElement.Attribute("Key");
                if (foundKey == null)
                    continue;

                string currentKey = foundKey.Value;

                if (creatureKey != currentKey)
                    continue;

                XElement element = speciesElement.Element("species");

                if (element != null)
                    return element.Value;
            }
            return null;
        }
        
        /// <summary>
        /// RandomNext receives the key count, and its result is used directly as a list index.
        /// Indexing an empty list throws ArgumentOutOfRangeException whatever RandomNext returns.
        /// </summary>
        public static string GetRandomCreatureKey(TelleraMainGame game)
        {
            List<string> keyList = GetAllCreatureKeys(game);

            int randomKeyIndex = RandomNumberCalculator.RandomNext(keyList.Count);

            return keyList[randomKeyIndex];
        }

        /// <summary>
        /// Keys are gathered at any depth, but GetCreature looks only at direct root children, so a
        /// key found deeper gives null here.
        /// </summary>
        public static CreatureObject GetRandomCreature(TelleraMainGame game)
        {
            return GetCreature(game, GetRandomCreatureKey(game));
        }

        public static CreatureObject GetCreature(TelleraMainGame game, string creatureKey)
        {
            if (CreatureXml == null)
                CreatureXml = GameReadWrite.GetDocument(CreatureFileName);

            if (CreatureXml.Root == null)
                return null;

            // The string cast gives null for a missing Key attribute, so a null creatureKey
            // matches the first creature that has no Key. ReadCreatureFromXml runs only for the
            // first match, because FirstOrDefault stops the lazy query there.
            return (
                from element in CreatureXml.Root.Elements("creature")
                where (string) element.Attribute("Key") == creatureKey
                select ReadFromXml.ReadCreatureFromXml(game, element)).FirstOrDefault();
        }

        public static List<string> GetAllAbilityKeys(GameHost game)
        {
            if (AbilityXml == null)
                AbilityXml = GameReadWrite.GetDocument(AbilityFileName);

            return GetAllKeys(AbilityXml, "skill");
        }

        /// <summary>
        /// Generic abilities are skill elements, at any depth, whose level child parses to 1.
        /// int.Parse is not inside any try, so a non-numeric level throws out of this method
        /// instead of skipping that skill.
        /// </summary>
        public static List<string> GetAllAbilityGenericKeys(GameHost game)
        {
            var commonKeys = new List<string>();
            if (AbilityXml == null)
                AbilityXml = GameReadWrite.GetDocument(AbilityFileName);

            foreach (XElement keyObject in AbilityXml.Descendants("skill"))
            {
                XAttribute attribute = keyObject.Attribute("Key");

                if (attribute == null)
                    continue;

                XElement element = keyObject.Element("level");
                if (element == null)
                    continue;

                if (int.Parse(element.Value) != 1)
                    continue;

                commonKeys.Add(attribute.Value);
            }
            return commonKeys;
        }

        /// <summary>
        /// Each key is resolved with GetAbility, which searches only direct root children. A key
        /// found deeper adds a null entry to the list.
        /// </summary>
        public static List<ItemAbility> GetAbilityAll(TelleraMainGame game)
        {
            List<string> keyList = GetAllAbilityKeys(game);

            var itemArray = new List<ItemAbility>();

            foreach (string key in keyList)
                itemArray.Add(GetAbility(game, key));
            return itemArray;
        }

        /// <summary>
        /// Level is checked again on the parsed object. A skill whose level text is 1 but which
        /// ReadItemAbility reads with another level is therefore dropped.
        /// </summary>
        public static List<ItemAbility> GetAbilityGenericAll(TelleraMainGame game)
        {
            List<string> keyList = GetAllAbilityGenericKeys(game);

            var itemArray = new List<ItemAbility>();

            foreach (string key in keyList)
            {
                ItemAbility itemAbility = GetAbility(game, key);

                if (itemAbility.Level == 1)
                    itemArray.Add(itemAbility);
            }
            return itemArray;
        }

        public static ItemAbility GetAbility(TelleraMainGame game, string abilityKey)
        {
            if (AbilityXml == null)
                AbilityXml = GameReadWrite.GetDocument(AbilityFileName);

            if (AbilityXml.Root == null)
                return null;

            // The string cast turns a missing Key into null, so a skill without a Key can match
            // only a null abilityKey.
            IEnumerable<XElement> xml = AbilityXml.Root.Elements("skill").Where(el => (string) el.Attribute("Key") == abilityKey);

            // Only the first matching skill is read; with none, there is no ability.
            var skill = xml.FirstOrDefault();
            return skill == null ? null : ReadFromXml.ReadItemAbility(game, skill);
        }

        /// <summary>
        /// Adds one entry per item key, in document order. GetItem returns null for a key that no
        /// direct root child carries, and that null is added as well.
        /// </summary>
        public static List<Item> GetItemsAll(TelleraMainGame game)
        {
            var itemArray = new List<Item>();

            foreach (string key in GetAllItemKeys())
            {
                itemArray.Add(GetItem(game, key));
            }
            return itemArray;
        }

        /// <summary>
        /// Keys are first filtered by the rarity text in the XML, and each parsed item's Rarity is
        /// then compared again. An entry whose text names the rarity but whose parsed Rarity
        /// differs is left out.
        /// </summary>
        public static List<Item> GetItemsAll(TelleraMainGame game, Item.ItemRarity rarity)
        {
            var itemArray = new List<Item>();
            CheckGameFiles();

            List<string> itemKeys = GetAllKeys(ItemXml, "item", rarity);

            foreach (string key in itemKeys)
            {
                var item = GetItem(game, key);

                if (item.Rarity == rarity)
                {
                    itemArray.Add(item);
                }
            }
            return itemArray;
        }

        /// <summary>
        /// Keys come from item elements in the food document, and each one is resolved through
        /// GetFood against that same document.
        /// </summary>
        public static List<Item> GetFoodAll(TelleraMainGame game)
        {
            var foodArray = new List<Item>();

            foreach (string key in GetAllFoodKeys())
                foodArray.Add(GetFood(game, key));

            return foodArray;
        }

        public static Item GetItem(TelleraMainGame game, string itemKey)
        {
            return GetItemBasic(game, itemKey, Item.ItemTypes.Item);
        }

        public static Item GetFood(TelleraMainGame game, string itemKey)
        {
            return GetItemBasic(game, itemKey, Item.ItemTypes.Food);
        }

        /// <summary>
        /// Only badge elements supply keys here, while GetUserBadgeTexture searches pin elements. A
        /// key from this list may therefore have no pin.
        /// </summary>
        public static List<string> GetBadgeKeys(TelleraMainGame game)
        {
            if (BadgeXml == null)
                BadgeXml = GameReadWrite.GetDocument(BadgeFileName);

            return GetAllKeys(BadgeXml, "badge");
        }

        public static List<ItemBadge> GetBadgesAll(TelleraMainGame game)
        {
            var badgeArray = new List<ItemBadge>();

            List<string> badgeKeys = GetBadgeKeys(game);

            foreach (string key in badgeKeys)
                badgeArray.Add(GetBadge(game, key));

            return badgeArray;
        }

        /// <summary>
        /// Only the first pin with the given Key is considered. If that pin has no texture child,
        /// the loop breaks and null is returned without checking later pins. The texture text is
        /// used as the key into game.Textures.
        /// </summary>
        public static Texture2D GetUserBadgeTexture(TelleraMainGame game, string badgeKey)
        {
            if (BadgeXml == null)
                BadgeXml = GameReadWrite.GetDocument(BadgeFileName);

            if (BadgeXml.Root == null)
                return null;

            IEnumerable<XElement> result = BadgeXml.Root.Elements("pin").Where(el => (string) el.Attribute("Key") == badgeKey);

            foreach (XElement element in result)
            {
                XElement xElement = element.Element("texture");

                if (xElement == null)
                    break;

                string texture = xElement.Value;

                return game.Textures[texture];

            }
            return null;
        }

        /// <summary>
        /// Gives the first keyed badge element in document order at any depth. keys[0] throws
        /// ArgumentOutOfRangeException when the badge file has no keyed badge.
        /// </summary>
        public static ItemBadge GetBadgeFirst(TelleraMainGame game)
        {
            List<string> keys = GetBadgeKeys(game);

            return GetBadge(game, keys[0]);
        }

        public static ItemBadge GetBadge(TelleraMainGame game, string badgeKey)
        {
            if (BadgeXml == null)
                BadgeXml = GameReadWrite.GetDocument(BadgeFileName);

            if (BadgeXml.Root == null)
                return null;

            IEnumerable<XElement> result = BadgeXml.Root.Elements("badge").Where(el => (string) el.Attribute("Key") == badgeKey);

            // The loop returns on its first pass, so only the first badge with this Key is parsed.
            // With no match the loop body never runs and null is returned.
            foreach (XElement element in result)
            {
                return ReadFromXml.ReadBadgeFromXml(game, element);

            }
            return null;
        }

        /// <summary>
        /// Recipes are found by the Key on their result child, that is by the item they produce,
        /// not by a key on the recipe itself. Root children of any element name are checked, those
        /// without a result child are skipped, and the first match wins.
        /// </summary>
        public static CraftingRecipe GetRecipe(TelleraMainGame game, string itemKey)
        {
            if (RecipieXml == null)
                RecipieXml = GameReadWrite.GetDocument(RecipeFileName);

            if (RecipieXml.Root == null)
                return null;

            foreach (XElement recipe in RecipieXml.Root.Elements())
            {
                XElement element = recipe.Element("result");

                if (element == null)
                    continue;

                var attribute = element.Attribute("Key");

                if (attribute.Value != itemKey)
                    continue;

                return ReadFromXml.ReadRecipe(game, recipe);
            }

            return null;
        }

        public static List<CraftingRecipe> GetRecipeAll(TelleraMainGame game)
        {
            var craftingRecipeList = new List<CraftingRecipe>();

            if (RecipieXml == null)
                RecipieXml = GameReadWrite.GetDocument(RecipeFileName);

            if (RecipieXml.Root == null)
                return craftingRecipeList;

            // Every root child is parsed, whatever its element name. Entries for which ReadRecipe
            // returns null are left out, so the list can be shorter than the number of children.
            foreach (XElement recipe in RecipieXml.Root.Elements())
            {
                CraftingRecipe recipeObject = ReadFromXml.ReadRecipe(game, recipe);

                if (recipeObject != null)
                    craftingRecipeList.Add(recipeObject);
            }
            return craftingRecipeList;
        }
    }
}
