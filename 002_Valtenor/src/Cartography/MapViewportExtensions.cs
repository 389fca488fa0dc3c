/*
 * Gives the centre of a viewport's logical area: its X or Y origin plus half the logical width or
 * height.
 */
namespace Valtenor.Cartography
{
    public static class MapViewportExtensions
    {
        public static float LogicalCenterX(this IMapViewport viewport)
        {
            return viewport.X + viewport.LogicalWidth/2;
        }

        public static float LogicalCenterY(this IMapViewport viewport)
        {
            return viewport.Y + viewport.LogicalHeight/2;
        }
    }
}
