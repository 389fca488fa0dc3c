using Valtenor.Geometry;

namespace Karta.MapControlling
{
	/// <summary>
	/// A mouse position in the display's client coordinates (pixels).
	/// </summary>
	public struct MousePosition
	{
		private readonly int x;
		private readonly int y;

		public MousePosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public int X
		{
			get { return x; }
		}

		public int Y
		{
			get { return y; }
		}

		/// <summary>
		/// The same position as a geometry point, e.g. for unprojecting it to map coordinates.
		/// </summary>
		public Point2<int> ToGeometryPoint()
		{
			return new Point2<int>(x, y);
		}
	}
}
