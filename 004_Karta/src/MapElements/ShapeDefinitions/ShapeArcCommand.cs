/*
 * Holds one arc command, made of two radii and a point x,y, and provides its bounds and text form.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Geometry;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapeArcCommand : IShapeDefinitionCommand
	{
		private readonly float rx;
		private readonly float ry;

		private float x;
		private float y;

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ry")]
		public ShapeArcCommand(float rx, float ry, float x, float y)
		{
			this.rx = rx;
			this.ry = ry;
			this.x = x;
			this.y = y;
		}

		public ShapeDefinitionCommandType CommandType
		{
			get { return ShapeDefinitionCommandType.Arc; }
		}

		/// <summary>
		/// A box around x,y that extends by the radii; rx 5 and ry 3 at (10,20) give 5,17 to 15,23.
		/// </summary>
		public Bounds2 ShapeBounds
		{
			get { return new Bounds2(x - rx, y - ry, x + rx, y + ry); }
		}

		public bool MovesPen
		{
			get { return true; }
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

		/// <summary>
		/// The arguments are written in the same order as the parser's 'a' command: the radii
		/// first, then the point.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "a:{0},{1},{2},{3}", rx, ry, x, y);
		}
	}
}
