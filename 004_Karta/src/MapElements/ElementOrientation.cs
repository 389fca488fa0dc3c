/*
 * Orientation choices for map elements: Default, Flow or Fixed.
 */
namespace Karta.MapElements
{
    public enum ElementOrientation
    {
        Default,
        Flow,
        Fixed,
    }
}
