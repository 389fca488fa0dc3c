/*
 * Bounds that place no limit: the object reports itself empty, yet it intersects and contains
 * every point. It has SRID 0, a zero box, an empty polygon and the text "infinite". Offset throws
 * NotSupportedException.
 */
namespace Valtenor.Geometry
{
	public class NullGeometryBounds : IGeometryBounds
	{
		#region IGeometryBounds Members

		public int Srid
		{
			get { return 0; }
		}

		public bool IsEmpty
		{
			get { return true; }
		}

		public BoundingBox BoundingRectangle
		{
			get { return BoundingBox.Zero; }
		}

		public bool IntersectsWith(Bounds2 bounds)
		{
			return true;
		}

		public IMultipolygonD ConstructBoundingPolygon()
		{
			return new MultipolygonD();
		}

		public IGeometryBounds Offset(IPointD2 delta)
		{
			throw new System.NotSupportedException();
		}

		public string SerializeToString()
		{
			return "infinite";
		}

		public bool IsInside(double x, double y)
		{
			return true;
		}

		#endregion
	}
}
