/*
 * Holds a list of polygons as one multipolygon, and builds the four-corner polygon that
 * RectangularGeometryBounds returns as its bounding shape. Polygons are only appended.
 */
#region usings

using System.Collections.Generic;

#endregion

namespace Valtenor.Geometry
{
    public class MultipolygonD : IMultipolygonD
    {
        private readonly List<IPolygonD> polygons = new List<IPolygonD>();

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers that change it change this
        /// multipolygon.
        /// </summary>
        public IList<IPolygonD> Polygons
        {
            get { return polygons; }
        }

        /// <summary>
        /// Adds the corners in the order (minX,minY), (maxX,minY), (maxX,maxY), (minX,maxY) and
        /// does not repeat the first vertex at the end.
        /// </summary>
        public static MultipolygonD FromRectangle(double minX, double minY, double maxX, double maxY)
        {
            var result = new MultipolygonD();

            var polygon = new PolygonD();
            polygon.AddVertex(new PointD2(minX, minY));
            polygon.AddVertex(new PointD2(maxX, minY));
            polygon.AddVertex(new PointD2(maxX, maxY));
            polygon.AddVertex(new PointD2(minX, maxY));

            result.AddPolygon(polygon);
            return result;
        }

        public void AddPolygon(IPolygonD polygon)
        {
            polygons.Add(polygon);
        }
    }
}
