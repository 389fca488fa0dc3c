/*
 * Wraps the point list of a line string: either a new PointF2List with the given capacity, or a
 * list passed in and stored without copying, so Points returns that same instance.
 */
namespace Valtenor.Geometry.Algorithms.Curves.CurveInterpolation
{
    public class LineStringInfo
    {
	private IPointF2List points;

        public LineStringInfo(int initialCapacity)
        {
            points = new PointF2List(initialCapacity);
        }

        public LineStringInfo(IPointF2List points)
        {
            this.points = points;
        }

        public IPointF2List Points
        {
	    get {return points;}
        }

        /// <summary>
        /// The cast works only when the held list is a PointF2List; any other IPointF2List given to
        /// the second constructor makes this throw InvalidCastException.
        /// </summary>
        public void AddPoint(IPointF2 point)
        {
            ((PointF2List)points).AddPoint(point);
        }
    }
}
