/*
 * Placement modes for map elements: default, center, linear or points only.
 */
namespace Karta.MapElements
{
    public enum ElementPlacementMode
    {
        Default,

        Center,

        Linear,

        PointsOnly,
    }
}
