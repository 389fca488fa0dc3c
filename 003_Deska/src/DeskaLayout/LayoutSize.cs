/*
 * Mutable pair of a float width and height with value semantics; nothing stops either dimension
 * from being negative.
 */
namespace Deska.DeskaLayout
{
	using System.Diagnostics.CodeAnalysis;

	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public struct LayoutSize
	{
		private float width;
		private float height;

		public LayoutSize(float width, float height)
		{
			this.width = width;
			this.height = height;
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		public float Height
		{
			get { return height; }
			set { height = value; }
		}
	}
}
