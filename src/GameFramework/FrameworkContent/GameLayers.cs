/*
 * Named layer depths in the 0 to 1 range for sprite drawing; ForegroundLayerDepth sits only 0.001
 * above MenuLayerDepth, which keeps the two adjacent.
 */
namespace Tellera.GameFramework.FrameworkContent
{
    public struct GameLayers
    {
        public const float TentacleDepth = 0.9f;
        public const float ScrollableMenuDepth = 0.7f;
        public const float CreatureLayerDepth = 0.6f;
        public const float ForegroundLayerDepth = 0.501f;
        public const float MenuLayerDepth = 0.5f;
        public const float SuperMenuLayerDepth = 0.4f;
        public const float FaderDepth = 0.22f;
        public const float UiBoxMenuDepth = 0.2f;
    }
}
