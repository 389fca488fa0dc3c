/*
 * Describes an ellipse by its centre and two radii, or a circle when only one radius is given; its
 * rotation is always zero.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Shapes
{
	public class EllipseShape : ShapeBase
	{
		private readonly float x;
		private readonly float y;
		private readonly float rx;
		private readonly float ry;

		public EllipseShape(float x, float y, float radius)
		{
			this.x = x;
			this.y = y;
			this.rx = radius;
			this.ry = radius;
		}

		public EllipseShape(float x, float y, float rx, float ry)
		{
			this.x = x;
			this.y = y;
			this.rx = rx;
			this.ry = ry;
		}

		public override Bounds2 ShapeBounds
		{
			// The box spans the centre plus and minus each radius; for example, centre (5,5) with
			// rx 2 and ry 1 gives x 3..7 and y 4..6.
			get { return new Bounds2(x - rx, y - ry, x + rx, y + ry); }
		}

		public float X
		{
			get { return x; }
		}

		public float Y
		{
			get { return y; }
		}

		public float RX
		{
			get { return rx; }
		}

		public float RY
		{
			get { return ry; }
		}
	}
}
