/*
 * Builds background sprites by looking up textures in the game's keyed texture table. Each static
 * method takes a position and a layer depth and returns a ready sprite object. Floor and mountain
 * wrap a keyed texture directly, while the ocean comes from its own object type.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.UI.Background;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public class BackgroundGenerator
    {
        private const string FloorKey = "BgFloor";
        private const string MountainKey = "BgMountain";
        private const string OceanKey = "BgOcean";

        /// <summary>
        /// The origin is set to the texture's middle-top, so the given position marks the
        /// top-centre point of the floor texture.
        /// </summary>
        public static SpriteObject GenerateFloor(TelleraMainGame game, Vector2 position, float layerDepth)
        {
            Texture2D texture = game.Textures[FloorKey];
            return new SpriteObject(game, position, texture)
            {
                LayerDepth = layerDepth,
                Origin = TextureCalculator.GetOrigin(texture, TextureCalculator.Origin.MiddleTop)
            };
        }

        public static SpriteObject GenerateOcean(TelleraMainGame game, Vector2 position, float layerDepth)
        {
            // OceanObject is built without a texture argument, so only the layer depth is set
            // here.
            return new OceanObject(game, position)
            {
                LayerDepth = layerDepth
            };
        }

        public static SpriteObject GenerateMountain(TelleraMainGame game, Vector2 position, float layerDepth)
        {
            Texture2D texture = game.Textures[MountainKey];
            return new SpriteObject(game, position, texture)
            {
                LayerDepth = layerDepth
            };
        }
    }
}
