namespace Valtenor.Geometry.Algorithms.Polygons.Buffering
{
	/// <summary>
	/// A polyline or polygon outline in double coordinates, as taken and given by the buffering
	/// algorithms (a polygon repeats its first point at the end).
	/// </summary>
	public class Polyline2 : PointD2List
	{
		public Polyline2()
		{
		}

		public Polyline2(int initialPointsCapacity)
			: base(initialPointsCapacity)
		{
		}
	}
}
