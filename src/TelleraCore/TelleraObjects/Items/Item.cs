/*
 * Describes one inventory entry: its key and name, display texts, rarity, stack and value numbers,
 * and a list of ItemComponent effects. The constructors chain, each overload calling the one
 * before it, so the texture-taking ones derive TextureName and the rarity-taking ones set
 * SubTitle. Using an item on a creature runs its components against that creature, saves through
 * DataManager, then reports the key to DesireManager. Static helpers apply a stat change to a
 * creature and pick a display colour for a rarity. Subclasses can override UseItem and
 * GetAssociatedSkill.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    public class Item : ClickableObject
    {
        public enum ItemRarity
        {
            Poor,
            Common,
            Rare,
            Strange
        }

        public enum ItemTypes
        {
            Item,
            Ability,
            Egg,
            Food,
            Recipe,
            Tonic,
            Virus
        }

        public enum ItemModes
        {
            Shop,
            Bag
        }

        // ReSharper disable once InconsistentNaming
        internal TelleraMainGame TelleraGame;

        public string Key;
        public string Description { get; set; }
        public string SubDescription;
        public string Name;
        public string SubTitle;
        public bool Equipped;
        public bool IsIapProduct;
        /// <summary>
        /// Starts empty, so an item built without components runs none when used. The setter and
        /// the component-taking constructors store the caller's list itself, not a copy.
        /// </summary>
        private List<ItemComponent> _itemComponents = new List<ItemComponent>();
        public int Amount = 1;
        public byte MaxItemStack = 10;
        public ItemRarity Rarity = ItemRarity.Common;
        public ItemTypes ItemType;
        public int Level;
        public int GoldValue;
        public decimal CraftingValue = 0.1m;

        /// <summary>
        /// Only the texture-taking constructor chain assigns this, so an item made with the
        /// key-only constructor keeps it null.
        /// </summary>
        public readonly string TextureName;
        public Item OutputItem;
        public string OutputKey;

        /// <summary>
        /// With this constructor, Name, Description, TextureName and SubTitle stay null. ItemType
        /// keeps its default, Item, and Rarity keeps its initializer value, Common.
        /// </summary>
        public Item(TelleraMainGame game, string key) : base(game, Vector2.Zero)
        {
            TelleraGame = game;
            Key = key;
        }

        public Item(TelleraMainGame game, string key, string name, Texture2D texture, string description) : base(game, Vector2.Zero, texture)
        {
            TelleraGame = game;
            Key = key;
            Name = name;
            Description = description;
            ItemType = ItemTypes.Item;

            // Takes the last '/'-separated segment of the texture's string form and passes it
            // through TextureCalculator.UppercaseFirst; the texture must not be null because
            // ToString is called on it.
            TextureName = texture.ToString().Split('/').Last();
            TextureName = TextureCalculator.UppercaseFirst(TextureName);
        }

        /// <summary>
        /// Each later overload chains to the previous one and adds one argument. SubTitle becomes
        /// the rarity's enum name, for example "Rare".
        /// </summary>
        public Item(TelleraMainGame game, string key, string name, Texture2D texture, string description, ItemRarity rarity) : this (game, key, name, texture, description)
        {
            Rarity = rarity;
            SubTitle = rarity.ToString();
        }

        public Item(TelleraMainGame game, string key, string name, Texture2D texture, string description, ItemRarity rarity,
            int value) : this(game, key, name, texture, description, rarity)
        {
            GoldValue = value;
        }

        public Item(TelleraMainGame game, string key, string name, Texture2D texture, string description, ItemRarity rarity, int value,
            List<ItemComponent> itemComponents) : this(game, key, name, texture, description, rarity, value)
        {
            _itemComponents = itemComponents;
        }

        public Item(TelleraMainGame game, string key, string name, Texture2D texture, string description, ItemRarity rarity, int value,
            ItemTypes itemType): this(game, key, name, texture, description, rarity, value)
        {
            ItemType = itemType;
        }

        public Item(TelleraMainGame game, string key, string name, Texture2D texture, string description, ItemRarity rarity, int value,
            ItemTypes itemType, List<ItemComponent> itemComponents):this(game, key, name, texture, description, rarity, value, itemType)
        {
            _itemComponents = itemComponents;
        }

        public string IconName
        {
            get
            {
                return SpriteIcon == null ? null : TextureCalculator.UppercaseFirst(SpriteIcon.ToString().Split('/').Last());
            }
        }

        public virtual void UseItem()
        {
            DesireManager.CheckIfDesireIsFufilled(Key);
        }

        public virtual void UseItem(CreatureObject creature)
        {
            // Applies the components in list order and saves afterwards. The parameterless
            // UseItem, which hands the key to DesireManager, runs last, so overriding either
            // method changes this sequence.
            foreach (var c in _itemComponents)
            {
                c.UseComponent(creature);
            }
            DataManager.SaveFile();
            UseItem();
        }

        public void SetItemComponents(List<ItemComponent> componentList)
        {
            _itemComponents = componentList;
        }

        public List<ItemComponent> GetItemComponents()
        {
            return _itemComponents;
        }

        internal static void StatSelection(CreatureObject creature, CreatureStat.StatTypes target, int amount)
        {
            switch (target)
            {
                case CreatureStat.StatTypes.Hp:
                    // For Hp the amount is a percentage of MaxStatValue. With a maximum of 80 and
                    // an amount of 25, the creature gets 0.25 × 80 = 20. Math.Round sends halves
                    // to the even number, so a maximum of 30 at 25% gives 7.5, which becomes 8,
                    // while a maximum of 10 gives 2.5, which becomes 2.
                    var amountPercentage = amount/100f;
                    var amountToGive = (int)Math.Round(creature.Hp.MaxStatValue*amountPercentage);
                    creature.Hp.IncreaseStat(amountToGive);
                    break;
                // Fed and Happiness use the amount unchanged: Fed is decreased by it and Happiness
                // is increased. Any other stat type matches no case and changes nothing.
                case CreatureStat.StatTypes.Fed:
                    creature.Fed.DecreaseStat(amount);
                    break;
                case CreatureStat.StatTypes.Happiness:
                    creature.Happiness.IncreaseStat(amount);
                    break;
            }
        }

        public static Color ColourBasedOnRarity(Item item)
        {
            // Common and Poor share this starting colour, while Rare and Strange each get their
            // own. A rarity not listed in the switch keeps the starting colour.
            var colour = new Color(106, 21, 84); //Shop Pink

            switch (item.Rarity)
            {
                case ItemRarity.Common:
                    colour = new Color(106, 21, 84);
                    break;
                case ItemRarity.Poor:
                    colour = new Color(106, 21, 84);
                    break;
                case ItemRarity.Rare:
                    colour = new Color(63, 81, 181);
                    break;
                case ItemRarity.Strange:
                    colour = new Color(255, 59, 48);
                    break;
            }
            return colour;
        }

        /// <summary>
        /// A base item has no ability and returns null; subclasses may override this.
        /// </summary>
        public virtual ItemAbility GetAssociatedSkill()
        {
            return null;
        }

        public Item ShallowCopy()
        {
            // MemberwiseClone copies fields one level deep. Amount and Equipped become
            // independent, but the component list, OutputItem and textures are shared with the
            // original.
            return (Item)MemberwiseClone();
        }

    }
}
