/*
 * Describes a rectangle by x, y, width and height, with an optional rotation that is passed to the
 * base.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Shapes
{
	public class RectangleShape : ShapeBase
	{
		private readonly float x;
		private readonly float y;
		private readonly float width;
		private readonly float height;

		public RectangleShape(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public RectangleShape(float x, float y, float width, float height, float rotation)
			: base(rotation)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float X
		{
			get { return x; }
		}

		public float Y
		{
			get { return y; }
		}

		public float Width
		{
			get { return width; }
		}

		public float Height
		{
			get { return height; }
		}

		#region IShape Members

		public override Bounds2 ShapeBounds
		{
			// Only x, y, width and height are used; the rotation stored in the base is ignored, so
			// a rotated rectangle reports its unrotated box.
			get { return Bounds2.FromXYWH(x, y, width, height); }
		}

		#endregion
	}
}
