using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgRectElement : SvgStylableElementBase, ISvgRectElement
	{
		/// <summary>
		/// The x-axis coordinate of the rectangle.
		/// </summary>
		private SvgLength x;

		/// <summary>
		/// The y-axis coordinate of the rectangle.
		/// </summary>
		private SvgLength y;

		/// <summary>
		/// The rectangle's width.
		/// </summary>
		private SvgLength width;

		/// <summary>
		/// The rectangle's height.
		/// </summary>
		private SvgLength height;

		#region ISvgRectElement Members

		public SvgLength X
		{
			get { return x; }
			set { x = value; }
		}

		public SvgLength Y
		{
			get { return y; }
			set { y = value; }
		}

		public SvgLength Width
		{
			get { return width; }
			set { width = value; }
		}

		public SvgLength Height
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// Throws if any of x, y, width or height is unset, since each is read without a null
		/// check.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return Bounds2.FromXYWH(x.Value, y.Value, width.Value, height.Value);
		}

		#endregion

		#region IDeepCloneable Members

		/// <summary>
		/// All four lengths are cloned without null checks, so cloning a rectangle with an unset
		/// length throws.
		/// </summary>
		public new object CloneDeep()
		{
			SvgRectElement clone = new SvgRectElement();
			CopyToClone(clone);

			clone.x = (SvgLength)x.CloneDeep();
			clone.y = (SvgLength)y.CloneDeep();
			clone.width = (SvgLength)width.CloneDeep();
			clone.height = (SvgLength)height.CloneDeep();

			return clone;
		}

		#endregion
	}
}
