/*
 * Holds a move-to command, a single pen position whose bounds are built from that one point and
 * which is written as 'm:x,y' using the invariant culture.
 */
using System.Globalization;
using Valtenor.Geometry;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapeMoveToCommand : IShapeDefinitionCommand
	{
		private readonly float x;
		private readonly float y;

		public ShapeMoveToCommand(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public ShapeDefinitionCommandType CommandType
		{
			get { return ShapeDefinitionCommandType.MoveTo; }
		}

		public Bounds2 ShapeBounds
		{
			get { return new Bounds2(x, y); }
		}

		public float X
		{
			get { return x; }
		}

		public float Y
		{
			get { return y; }
		}

		public bool MovesPen
		{
			get { return true; }
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "m:{0},{1}", x, y);
		}
	}
}
