using System.Collections.Generic;

namespace Valtenor.Geometry.Visualization
{
	/// <summary>
	/// A polyline (or a single line) of a geometry space.
	/// </summary>
	public class PolylineElement : GeometryElementBase
	{
		private readonly List<IPointF2> points;

		public PolylineElement(IEnumerable<IPointF2> points)
		{
			this.points = new List<IPointF2>(points);
		}

		public IEnumerable<IPointF2> Points
		{
			get { return points; }
		}
	}
}
