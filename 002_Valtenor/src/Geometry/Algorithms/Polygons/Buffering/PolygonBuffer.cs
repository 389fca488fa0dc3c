namespace Valtenor.Geometry.Algorithms.Polygons.Buffering
{
	/// <summary>
	/// The result of buffering: the outline of the original polygon inflated by the distance.
	/// </summary>
	public class PolygonBuffer
	{
		private readonly Polyline2 outline;
		private readonly double distance;

		public PolygonBuffer(Polyline2 outline, double distance)
		{
			this.outline = outline;
			this.distance = distance;
		}

		public Polyline2 Outline
		{
			get { return outline; }
		}

		public double Distance
		{
			get { return distance; }
		}
	}
}
