/*
 * Contract for one command in a shape definition, exposing its command type, the bounds of its
 * shape, and whether it moves the pen.
 */
using Valtenor.Geometry;
using Karta.Painting;

namespace Karta.MapElements.ShapeDefinitions
{
    public interface IShapeDefinitionCommand
    {
        ShapeDefinitionCommandType CommandType
        {
            get;
        }

        Bounds2 ShapeBounds
        {
            get;
        }

        bool MovesPen
        {
            get;
        }
    }
}
