/*
 * Picks one loot item. It first builds a candidate list from tonics of three rarities, food,
 * poor-rarity items other than the junk key, and all recipes; battle loot also adds a virus and an
 * egg made from the enemy. A roll from 1 to 100, capped by a maximum rarity, chooses a rarity
 * tier. Then a random candidate of that rarity is returned. If no candidate has that rarity,
 * non-poor tiers fall back to a newly generated tonic, and Poor falls back to the poor items from
 * game data.
 */
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.GameFramework.FrameworkCalculators;
using System.Collections.Generic;
using System.Linq;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class LootGenerator
    {
        /// <summary>
        /// Roll thresholds: above 95 gives Strange, above 85 Rare, above 60 Common, and anything
        /// else Poor.
        /// </summary>
        private const byte StrangeLootValue = 95;
        private const byte RareLootValue = 85;
        private const byte CommonLootValue = 60;
        private const string JunkItemKey = "item000";

        private static List<Item> GetLootItemList(TelleraMainGame game, Item.ItemRarity rarity)
        {
            var items = GameFileAccess.GetItemsAll(game, rarity);

            // The loop enumerates a copy and removes from the original, because removing entries
            // from the list being enumerated would throw.
            var itemsCpy = items.ToList();

            var remove = itemsCpy.Where(item => item.Key == JunkItemKey);

            foreach (var item in remove)
            {
                items.Remove(item);
            }

            return items;
        }

        private static List<Item> GenerateBasicLootTable(TelleraMainGame game)
        {
            var loot = new List<Item>
            {
                TonicGenerator.GenerateTonic(game, Item.ItemRarity.Common),
                TonicGenerator.GenerateTonic(game, Item.ItemRarity.Rare),
                TonicGenerator.GenerateTonic(game, Item.ItemRarity.Strange)
            };

            var food = GameFileAccess.GetFoodAll(game);
            loot.AddRange(food);

            var junk = GetLootItemList(game, Item.ItemRarity.Poor);
            loot.AddRange(junk);

            var recipes = RecipeGenerator.GetAllRecipes(game);
            loot.AddRange(recipes);
            return loot;
        }

        private static List<Item> SelectLootList(IEnumerable<Item> lootTable, Item.ItemRarity rarity)
        {
            return lootTable.Where(item => item.Rarity == rarity).ToList();
        }

        private static int SelectRandNum(bool battle)
        {
            const int minNum = 1;
            const int maxNum = 101;

            // Draws the base roll from RandomNext(1, 101). In battle the badge alteration is
            // added, so the roll can go past 100 before GetLootFromLootTable caps it.
            var randNumber = RandomNumberCalculator.RandomNext(minNum, maxNum);
            if (battle)
            {
                randNumber += UserBadgeData.LootRollAlterationBattle;
            }
            
            return randNumber;
        }

        private static Item GetLootFromLootTable(TelleraMainGame game, IEnumerable<Item> lootTable, Item.ItemRarity maxItemRarity, bool battle)
        {
            const byte maxRand = 100;

            var maxValue = maxRand;

            // The cap is set at the top of the highest allowed tier: Rare caps at 95, Common at 85
            // and Poor at 60. Strange, or any other value, leaves the cap at 100. For example,
            // with a maximum of Poor every roll becomes 60 or less and lands on Poor.
            switch (maxItemRarity)
            {
                case Item.ItemRarity.Rare:
                    maxValue = StrangeLootValue;
                    break;
                case Item.ItemRarity.Common:
                    maxValue = RareLootValue;
                    break;
                case Item.ItemRarity.Poor:
                    maxValue = CommonLootValue;
                    break;
            }
            
            Item.ItemRarity rarity;
            var randNum = SelectRandNum(battle);
            if (randNum > maxValue)
            {
                randNum = maxValue;
            }

            if (randNum > StrangeLootValue)
            {
                rarity = Item.ItemRarity.Strange;   
            }
            else if (randNum > RareLootValue)
            {
                rarity = Item.ItemRarity.Rare;
            }
            else if (randNum > CommonLootValue)
            {
                rarity = Item.ItemRarity.Common;
            }
            else
            {
                rarity = Item.ItemRarity.Poor;
            }

            return SelectLoot(game, lootTable, rarity);
        }

        private static Item SelectLoot(TelleraMainGame game, IEnumerable<Item> lootTable, Item.ItemRarity rarity)
        {
            var itemList = SelectLootList(lootTable, rarity);
            
            // A table with no items of the rolled rarity gets a generated tonic for any rarity
            // except Poor. For Poor it rereads the poor items from game data.
            if (!itemList.Any())
            {
                //switch to tonics
                if (rarity != Item.ItemRarity.Poor)
                {
                    return TonicGenerator.GenerateTonic(game, rarity);
                }

                itemList = GetLootItemList(game, rarity);
            }
            
            var randIndex = RandomNumberCalculator.RandomNext(itemList.Count);
            return itemList[randIndex];
        }

        public static Item GenerateLoot(TelleraMainGame game)
        {
            var items = GenerateBasicLootTable(game);

            // Passing Strange as the maximum lets the roll reach every tier without a cap.
            return GetLootFromLootTable(game, items, Item.ItemRarity.Strange, false);
        }

        public static Item GenerateLootFromAdventure(TelleraMainGame game)
        {
            // Both the candidates and the cap are Poor, so adventure loot is always a Poor item
            // without the junk key.
            var items = GetLootItemList(game, Item.ItemRarity.Poor);

            return GetLootFromLootTable(game, items, Item.ItemRarity.Poor, false);
        }

        public static Item GenerateLootFromBattle(TelleraMainGame game, CreatureObject creature, CreatureObject enemy)
        {
            var items = GenerateBasicLootTable(game);

            // Battle loot is the only kind that can include the enemy's virus and egg, and only
            // battle rolls get the badge bonus.
            items.Add(VirusGenerator.GenerateVirus(game, enemy));
            items.Add(EggGenerator.GenerateEgg(game, enemy));

            return GetLootFromLootTable(game, items, Item.ItemRarity.Strange, true);
        }
    }
}
