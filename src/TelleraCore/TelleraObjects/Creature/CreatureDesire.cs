/*
 * Describes something a creature wants, either a cure or a particular food, and turns it into the
 * title, text and texture an alert shows. Food desires look up the food record by DesireKey
 * through GameFileAccess every time a description or texture is asked for, so nothing is cached
 * here.
 */
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class CreatureDesire
    {
        #region Properties

        public string DesireKey;
        public TypeOfDesire DesireType;
        public Item.ItemRarity DesireRarity;
        #endregion

        #region Constructors

        /// <summary>
        /// With only a key, DesireType keeps the enum default of zero, which is Cure, and
        /// DesireRarity keeps its own default.
        /// </summary>
        public CreatureDesire(string desireKey)
        {
            DesireKey = desireKey;
        }

        public CreatureDesire(string desireKey, TypeOfDesire desireType, Item.ItemRarity desireRarity)
            : this(desireKey)
        {
            DesireType = desireType;
            DesireRarity = desireRarity;
        }

        #endregion

        #region Methods

        private static string FoodDescription(string desireTarget)
        {
            // Looks up the food by key, using TelleraMainGame.Invoke rather than a game passed
            // in.
            var food = GameFileAccess.GetFood(TelleraMainGame.Invoke, desireTarget);
            return string.Format("Wants {0}", food.Name);
        }

        private static string CureDescription()
        {
            return "Needs to be cured.";
        }

        private Texture2D FoodTexture(string desireKey)
        {
            return GameFileAccess.GetFood(TelleraMainGame.Invoke, desireKey).SpriteTexture;
        }

        #endregion

        public string GetTitle()
        {
            switch (DesireType)
            {
                case TypeOfDesire.Cure: 
                    return "Desire";
                case TypeOfDesire.Food: return "Desire";
                default: return "Desire";
            }
        }

        public string GetDescription()
        {
            switch (DesireType)
            {
                case TypeOfDesire.Cure: return CureDescription();
                case TypeOfDesire.Food: return FoodDescription(DesireKey);
                // A value outside the two enum members, such as one cast from an integer, yields
                // an empty description.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Both the Sick1 and Skull textures are read from game.Textures before the switch,
        /// whatever the type, so both keys must be present. A Food desire takes its texture from
        /// the food record instead.
        /// </summary>
        public Texture2D GetTexture(TelleraMainGame game)
        {
            var cureTexture = game.Textures["Sick1"];
            var defaultTexture = game.Textures["Skull"];
            switch (DesireType)
            {
                case TypeOfDesire.Cure: return cureTexture;
                case TypeOfDesire.Food: return FoodTexture(DesireKey);
                default: return defaultTexture;
            }
        }

        #region Enums

        public enum TypeOfDesire
        {
            Cure,
            Food
        }

        #endregion
    }
}
