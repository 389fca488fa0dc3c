using Valtenor.Geometry;

using Karta.Painting;

namespace Karta.DataSources.Drawing
{
    public partial class MultipolygonElement
    {
        /// <summary>
        /// Projects each polygon of the multipolygon to the view and adds it to the path as an
        /// outer polygon.
        /// </summary>
        private PaintingPath ConstructPaintingPath (IMapRenderingContext context)
        {
            var path = new PaintingPath ();
            foreach (IPolygonD part in polygon.Polygons) {
                path.AddOuterPolygon (context.MapProjection.Project (part.Vertices));
            }
            return path;
        }
    }
}
