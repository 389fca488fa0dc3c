namespace Valtenor.Geometry.Algorithms.Polygons.Sweeping.Topology
{
	/// <summary>
	/// A pair of matching points on the walls of two rings: the point on the first ring and the
	/// point on the second ring that a sweep connects.
	/// </summary>
	public class WallTangent
	{
		private readonly IPointF2 firstRingPoint;
		private readonly IPointF2 secondRingPoint;

		public WallTangent(IPointF2 firstRingPoint, IPointF2 secondRingPoint)
		{
			this.firstRingPoint = firstRingPoint;
			this.secondRingPoint = secondRingPoint;
		}

		public IPointF2 FirstRingPoint
		{
			get { return firstRingPoint; }
		}

		public IPointF2 SecondRingPoint
		{
			get { return secondRingPoint; }
		}
	}
}
