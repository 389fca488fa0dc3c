/*
 * Shape kinds for elements: four predefined shapes plus a custom one.
 */
namespace Karta.MapElements
{
    public enum ShapeType
    {
        Square,

        Circle,

        Triangle,

        Diamond,

        Custom,
    }
}
