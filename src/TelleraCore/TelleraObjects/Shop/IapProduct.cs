/*
 * Display record for one store product: its id, name and description, and its texture in two
 * forms, with no behaviour.
 */
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Shop
{
    public struct IapProduct
    {
        public string ProductId;
        public string ProductName;
        public string ProductDescription;
        public Texture2D ProductTexture;
        public UiSpriteObject ProductUiTexture; 
    }
}
