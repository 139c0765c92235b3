/*
 * Turns the creature save, the user and the shop into XML text and hands it to
 * GameHost.GameReadWrite under a file name from GameFileAccess. WriteSaveDataToXml builds a
 * GameData document from SaveGameData by calling the stat, skill, buff and timer writers in a
 * fixed order inside nested elements. WriteNpcToXml builds a document holding either UserData or
 * ShopData. Items nest from WriteItemToXml to WriteItemComponents to WriteBuffToXml. Writers mix
 * XmlWriter start and end calls with XElement.WriteTo, so each helper writes at whatever element
 * depth its caller leaves open.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Tellera.GameFramework;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.DataAccess
{
    public static class WriteToXml
    {
        /// <summary>
        /// Writes a buffComponent element holding the activation time and one entry per
        /// BuffDictionary pair. It serves both item buff components and the creature's active buff.
        /// Invariant culture keeps numbers and times independent of the device locale, so an amount
        /// of 1.5 is written as "1.5" and never as "1,5".
        /// </summary>
        public static void WriteBuffToXml(XmlWriter xmlWriter, CreatureBuff buffObject)
        {
            xmlWriter.WriteStartElement("buffComponent");
            new XElement("timeActivated", buffObject.TimeActivated.ToString(CultureInfo.InvariantCulture)).WriteTo(xmlWriter);
            xmlWriter.WriteStartElement("BuffComponents");
            // Each pair becomes an entry with targetStat set to the key and amount set to the
            // value. An empty dictionary leaves an empty BuffComponents element.
            foreach (var buff in buffObject.BuffDictionary)
            {
                new XElement("entry",
                    new XAttribute("targetStat", buff.Key),
                    new XAttribute("amount", buff.Value.ToString(CultureInfo.InvariantCulture))
                    ).WriteTo(xmlWriter);
            }

            // The first call closes BuffComponents and the second closes buffComponent.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one item element keyed by item.Key, with its type and amount, then the extra
        /// fields for that type.
        /// </summary>
        public static void WriteItemToXml(XmlWriter xmlWriter, Item item)
        {
            xmlWriter.WriteStartElement("item");
            xmlWriter.WriteAttributeString("Key", item.Key);
            new XElement("itemType", item.ItemType).WriteTo(xmlWriter);
            new XElement("itemAmount", item.Amount).WriteTo(xmlWriter);
            // Only the default branch writes components. Egg, Virus, Recipe, Item, Ability and
            // Food never write them.
            switch (item.ItemType)
            {
                case Item.ItemTypes.Egg:
                    // The type test guards the cast. An egg without a creature key gets no
                    // creatureKey element.
                    if (item is ItemEgg && ((ItemEgg)item).CreatureKey != null)
                    {
                        new XElement("creatureKey", ((ItemEgg)item).CreatureKey).WriteTo(xmlWriter);
                    }
                    
                    break;
                case Item.ItemTypes.Virus:
                    // Only ItemVirus instances get a skillKey. An item typed Virus that is of
                    // another class writes nothing extra.
                    if (item is ItemVirus)
                    {
                        new XElement("skillKey", ((ItemVirus) item).GetAssociatedSkill().Key).WriteTo(xmlWriter);
                    }
                    break;
                case Item.ItemTypes.Recipe:
                    // Recipes write OutputKey without any check.
                    new XElement("outputItem", item.OutputKey).WriteTo(xmlWriter);
                    break;
                case Item.ItemTypes.Item:
                    break;
                case Item.ItemTypes.Ability:
                    break;
                case Item.ItemTypes.Food:
                    break;
                default:
                    // A null list gives no components element at all, while an empty list gives an
                    // empty one.
                    var itemComponents = item.GetItemComponents();
                    if (itemComponents != null)
                    {
                        WriteItemComponents(xmlWriter, itemComponents);
                    }
                    break;
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a components element with one child per component, chosen by TypeOfComponent.
        /// Buff delegates to WriteBuffToXml, and Fed and Hp each write their Amount as an
        /// attribute. Virus, Cure and any type not listed write nothing.
        /// </summary>
        public static void WriteItemComponents(XmlWriter xmlWriter, List<ItemComponent> itemComponents)
        {
            xmlWriter.WriteStartElement("components");
            foreach (var itemComponent in itemComponents)
            {
                switch (itemComponent.TypeOfComponent)
                {
                    case ItemComponent.ItemComponents.Buff:
                        var buffItemComponent = itemComponent as BuffItemComponent;
                        if (buffItemComponent == null) return;
                        {
                            var buff = buffItemComponent.GetBuff();
                            WriteBuffToXml(xmlWriter, buff);
                        }
                        break;
                    case ItemComponent.ItemComponents.Fed:
                        new XElement("fedComponent",
                            new XAttribute("amount", itemComponent.Amount)).WriteTo(xmlWriter);
                        break;
                    case ItemComponent.ItemComponents.Hp:
                        new XElement("hpComponent",
                            new XAttribute("amount", itemComponent.Amount)).WriteTo(xmlWriter);
                        break;
                    case ItemComponent.ItemComponents.Virus:

                        break;
                    case ItemComponent.ItemComponents.Cure:
                        break;
                }
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes CreatureStats keyed by CreatureKey. Each stat entry becomes an element named
        /// after its key, so every key must be a valid XML name. For example, key "hp" with max 10
        /// and current 7 gives &lt;hp Max="10" Current="7"/&gt;.
        /// </summary>
        public static void WriteCreatureStatsToXml(XmlWriter xmlWriter, SaveGameData saveGameData)
        {
            xmlWriter.WriteStartElement("CreatureStats");
            xmlWriter.WriteAttributeString("Key", saveGameData.CreatureKey);
            new XElement("name", saveGameData.CreatureName).WriteTo(xmlWriter);
            new XElement("xp", saveGameData.CreatureXp).WriteTo(xmlWriter);
            new XElement("demenor", saveGameData.CreatureDemenor).WriteTo(xmlWriter);
            foreach (var creatureStat in saveGameData.CreatureStats)
            {
                new XElement(creatureStat.Key,
                    new XAttribute("Max", creatureStat.Value.MaxStatValue),
                    new XAttribute("Current", creatureStat.Value.CurrentStatValue)
                    ).WriteTo(xmlWriter);
            }
            new XElement("hasGift", saveGameData.CreatureHasGift).WriteTo(xmlWriter);
            new XElement("poopCount", saveGameData.CreaturePoopCount).WriteTo(xmlWriter);
            // CreatureDesire is dereferenced here, so it must not be null when saving.
            new XElement("desire", saveGameData.CreatureDesire.DesireKey).WriteTo(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes two sibling elements, not one wrapper. CreatureSkills lists every ability, and
        /// CreatureEquippedSkills pairs each slot key with the ability in that slot.
        /// </summary>
        public static void WriteCreatureSkillsToXml(XmlWriter xmlWriter, SaveGameData saveGameData)
        {
            xmlWriter.WriteStartElement("CreatureSkills");
            foreach (var creatureSkill in saveGameData.CreatureAbilities)
            {
                new XElement("skill", creatureSkill).WriteTo(xmlWriter);
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("CreatureEquippedSkills");
            foreach (var creatureEquippedSkill in saveGameData.CreatureEquippedAbilities)
            {
                new XElement("skill",
                    new XAttribute("slot", creatureEquippedSkill.Key),
                    creatureEquippedSkill.Value
                    ).WriteTo(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }
        
        /// <summary>
        /// Opens and closes encounteredCreature in a single WriteTo, so the writer's depth is
        /// unchanged afterwards.
        /// </summary>
        public static void WriteEncounteredCreatureToXml(XmlWriter xmlWriter, RebattleCreature encounteredCreature)
        {
            new XElement("encounteredCreature",
                    new XElement("creatureKey", encounteredCreature.Key),
                    new XElement("creatureArchetype", encounteredCreature.Archetype),
                    new XElement("creatureLevel", encounteredCreature.Level)
                ).WriteTo(xmlWriter);
        }

        /// <summary>
        /// Writes UserData holding gold, name and an optional icon key, then the Inventory,
        /// UnlockedPins and Recipes lists. The extra indentation mirrors the element nesting.
        /// </summary>
        private static void WriteUserData(XmlWriter xmlWriter, UserObject user)
        {
            xmlWriter.WriteStartElement("UserData");
                new XElement("gold", user.Gold).WriteTo(xmlWriter);
                new XElement("name", user.Name).WriteTo(xmlWriter);
                // No userIcon element is written when no icon is set.
                if (user.UserIcon != null)
                {
                    new XElement("userIcon", user.UserIcon.Key).WriteTo(xmlWriter);
                }
                xmlWriter.WriteStartElement("Inventory");
                foreach (var item in user.GetItemInventory())
                {
                    // Null inventory slots are skipped and items are written one after another
                    // with no index, so slot positions are not kept.
                    if (item != null)
                    {
                        WriteItemToXml(xmlWriter, item);
                    }
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("UnlockedPins");
                foreach (var badge in user.UnlockedBadges)
                {
                    // The Activated attribute holds the dictionary value and the element text
                    // holds the badge key.
                    new XElement("unlockedPin",
                        new XAttribute("Activated", badge.Value),
                        badge.Key
                        ).WriteTo(xmlWriter);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Recipes");
                foreach (var item in user.KnownRecipes)
                {
                    new XElement("recipe",
                        new XAttribute("Key", item)).WriteTo(xmlWriter);
                }
                xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes ShopData with the non-null inventory items and then the RefreshShop value. That
        /// value is read from the static ShopManager, not from the shop argument.
        /// </summary>
        private static void WriteShopData(XmlWriter xmlWriter, NpcObject shop)
        {
            xmlWriter.WriteStartElement("ShopData");
            xmlWriter.WriteStartElement("Inventory");
            foreach (var item in shop.GetItemInventory())
            {
                if (item != null)
                {
                    WriteItemToXml(xmlWriter, item);
                }
            }
            xmlWriter.WriteEndElement();
            new XElement("refreshShop", ShopManager.RefreshShop).WriteTo(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes TimerData with four timer values, the save and adventure times in invariant
        /// culture, and an UpdateTimes list. That list is taken from the static TimerManager, not
        /// from saveGameData.
        /// </summary>
        private static void WriteTimerDataToXml(XmlWriter xmlWriter, SaveGameData saveGameData)
        {
            xmlWriter.WriteStartElement("TimerData");
            new XElement("timerAffection", saveGameData.TimerAffection).WriteTo(xmlWriter);
            new XElement("timerFed", saveGameData.TimerFed).WriteTo(xmlWriter);
            new XElement("timerHp", saveGameData.TimerHp).WriteTo(xmlWriter);
            new XElement("timerPoop", saveGameData.TimerPoop).WriteTo(xmlWriter);
            new XElement("timeOfSave", saveGameData.TimeOfSave.ToString(CultureInfo.InvariantCulture)).WriteTo(xmlWriter);
            new XElement("timeOfAdventure", saveGameData.TimeOfAdventure.ToString(CultureInfo.InvariantCulture)).WriteTo(xmlWriter);
            xmlWriter.WriteStartElement("UpdateTimes");
            foreach (var updateTime in TimerManager.UpdateTimes)
            {
                new XElement("update",
                    new XAttribute("interval", updateTime.Key),
                    new XAttribute("time", updateTime.Value.ToString(CultureInfo.InvariantCulture))
                    ).WriteTo(xmlWriter);
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        
        /// <summary>
        /// Builds the whole save document in memory and writes it to GameFileAccess.GameFileName.
        /// Inside GameData the order is Creature (stats, skills, optional buff), TimerData,
        /// InfoData, UserStats, UserTimers, CreaturesDefeated and LocationsFound.
        /// </summary>
        public static void WriteSaveDataToXml(SaveGameData saveGameData)
        {
            // Because an XmlWriter created over a StringBuilder writes UTF-16 text, the XML
            // declaration names utf-16 as the encoding.
            var sb = new StringBuilder();
            using (XmlWriter xmlWriter = XmlWriter.Create(sb))
            {
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("GameData");
                xmlWriter.WriteStartElement("Creature");
                
                WriteCreatureStatsToXml(xmlWriter, saveGameData);
                WriteCreatureSkillsToXml(xmlWriter, saveGameData);

                // When there is no active buff, no buffComponent element appears inside Creature.
                if (saveGameData.CreatureBuff != null)
                {
                    WriteBuffToXml(xmlWriter, saveGameData.CreatureBuff);
                }
                // Closes Creature so that TimerData and everything after it are its siblings under
                // GameData.
                xmlWriter.WriteEndElement();
                
                WriteTimerDataToXml(xmlWriter, saveGameData);

                new XElement("InfoData",
                    new XElement("feedButtonItem", saveGameData.FeedButtonItemKey),
                    new XElement("adventureGift", saveGameData.AdventureGiftAvailable)
                    ).WriteTo(xmlWriter);
                
                xmlWriter.WriteStartElement("UserStats");
                foreach (var item in saveGameData.UserStatsDictionary)
                {
                    new XElement("stat",
                        new XAttribute("StatKey", item.Key),
                        new XAttribute("StatValue", item.Value.ToString(CultureInfo.InvariantCulture))
                        ).WriteTo(xmlWriter);
                }
                xmlWriter.WriteEndElement();

                // UserTimers reuses the same stat element and StatKey and StatValue attribute
                // names as UserStats.
                xmlWriter.WriteStartElement("UserTimers");
                foreach (var item in saveGameData.UserTimerDictionary)
                {
                    new XElement("stat",
                        new XAttribute("StatKey", item.Key),
                        new XAttribute("StatValue", item.Value.ToString(CultureInfo.InvariantCulture))
                        ).WriteTo(xmlWriter);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("CreaturesDefeated");
                foreach (var creatureKey in saveGameData.CreaturesDefeated)
                {
                    new XElement("creatureDefeated",
                        new XAttribute("CreatureKey", creatureKey.Key),
                        new XAttribute("CreatureValue", creatureKey.Value.ToString(CultureInfo.InvariantCulture))
                        ).WriteTo(xmlWriter);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("LocationsFound");
                foreach (var locationKey in saveGameData.LocationsFound)
                {
                    // Each location is written as element text with no attributes.
                    new XElement("location", locationKey.ToString(CultureInfo.InvariantCulture)).WriteTo(xmlWriter);
                }
                xmlWriter.WriteEndElement();
                // Closes GameData. WriteEndDocument then ends the document.
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();

                // Flushing pushes the writer's buffered output into sb before it is read. Without
                // this, the file could miss the end of the document, because the write happens
                // inside the using block.
                xmlWriter.Flush();
                WriteFile(sb, GameFileAccess.GameFileName);
            }
        }

        /// <summary>
        /// Writes either the user file or the shop file, chosen by the exact runtime type of npc.
        /// </summary>
        public static void WriteNpcToXml(NpcObject npc)
        {
            // Any exception from building or writing is caught and discarded, so callers get no
            // sign that a write did not happen.
            try{
                    var sb = new StringBuilder();
                // This is an exact type comparison, so a subclass of UserObject would go to the
                // shop file and be written as shop data.
                var fileName = (npc.GetType() == typeof (UserObject)) ? GameFileAccess.UserFileName : GameFileAccess.ShopFileName;
                    using (XmlWriter xmlWriter = XmlWriter.Create(sb))
                    {
                        xmlWriter.WriteStartDocument();
                        if (npc.GetType() == typeof (UserObject))
                        {
                            // The data written comes from DataManager.User or ShopManager.Shop.
                            // npc only decides which one is written.
                            WriteUserData(xmlWriter, DataManager.User);
                        }
                        else
                        {
                            WriteShopData(xmlWriter, ShopManager.Shop);
                        }

                        xmlWriter.WriteEndDocument();
                        xmlWriter.Flush();
                    }
                    // Runs after the using block has disposed the writer, which also flushes it,
                    // so sb holds the complete document.
                    WriteFile(sb, fileName);
            }
            catch(Exception){
            }
        }

        /// <summary>
        /// Both the save-game path and the user and shop path write their files through this one
        /// call to the shared GameHost.GameReadWrite.
        /// </summary>
        public static void WriteFile(StringBuilder sb, string fileName)
        {
            GameHost.GameReadWrite.WriteFile(sb, fileName);
        }
    }
}
