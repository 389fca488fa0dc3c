namespace Valtenor.Geometry.Visualization
{
	/// <summary>
	/// A point of a geometry space, drawn as a mark of the given size.
	/// </summary>
	public class PointElement : GeometryElementBase
	{
		private readonly IPointF2 point;
		private readonly float size;

		public PointElement(IPointF2 point, float size)
		{
			this.point = point;
			this.size = size;
		}

		public IPointF2 Point
		{
			get { return point; }
		}

		public float Size
		{
			get { return size; }
		}
	}
}
