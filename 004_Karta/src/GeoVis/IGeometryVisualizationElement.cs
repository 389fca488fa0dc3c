/*
 * A named paintable map element with its own painting cycle and 2D bounds.
 */
using Valtenor.Geometry;

namespace Karta.GeoVis
{
    public interface IGeometryVisualizationElement : IPaintableMapElement
    {
        #region Properties

        string Name { get; }
        
        int PaintingCycle { get; }
        
        Bounds2 Bounds { get; }
        
        #endregion
    }
}
