/*
 * Holds a polygon outline as a painting path action, wrapping the given points in a new
 * PointF2Array.
 */
using Valtenor.Geometry;

namespace Karta.Painting
{
    public class OuterPolygonPathAction : IPaintingPathAction
    {
        private PointF2Array points;

        public OuterPolygonPathAction(IPointF2List points)
        {
            this.points = new PointF2Array(points);
        }

        public PointF2Array Points
        {
            get { return points; }
        }
    }
}
