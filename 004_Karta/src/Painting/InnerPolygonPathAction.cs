/*
 * Keeps an inner polygon's points as a PointF2Array, built from the list passed to the
 * constructor.
 */
using Valtenor.Geometry;

namespace Karta.Painting
{
	public class InnerPolygonPathAction : IPaintingPathAction
	{
		private PointF2Array points;

		public InnerPolygonPathAction(IPointF2List points)
		{
			this.points = new PointF2Array(points);
		}

		public PointF2Array Points
		{
			get { return points; }
		}
	}
}
