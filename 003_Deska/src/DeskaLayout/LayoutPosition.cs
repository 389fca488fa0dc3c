/*
 * Mutable value type holding an x and y coordinate as floats; as a struct it is copied on
 * assignment, so changing a copy leaves the original unchanged.
 */
namespace Deska.DeskaLayout
{
	using System.Diagnostics.CodeAnalysis;

	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public struct LayoutPosition
	{
		private float x;
		private float y;

		public LayoutPosition(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float X
		{
			get { return x; }
			set { x = value; }
		}

		public float Y
		{
			get { return y; }
			set { y = value; }
		}
	}
}
