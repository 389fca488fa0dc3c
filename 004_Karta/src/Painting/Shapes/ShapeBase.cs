/*
 * Common base for shapes: it stores a rotation that is zero unless given to the constructor, and
 * subclasses supply the bounds.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Shapes
{
	public abstract class ShapeBase : IShape
	{
		private float rotation;

		public float Rotation
		{
			get { return rotation; }
		}

		protected ShapeBase()
		{
		}

		protected ShapeBase(float rotation)
		{
			this.rotation = rotation;
		}

		#region IShape Members

		public abstract Bounds2 ShapeBounds
		{
			get;
		}

		#endregion
	}
}
