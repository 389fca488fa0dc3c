/*
 * Holds a pen color command, made of an optional ARGB color, where null stands for 'none', and an
 * opacity; it has no bounds and does not move the pen.
 */
using System.Globalization;
using Valtenor.Geometry;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapePenColorCommand : IShapeDefinitionCommand
	{
		private int? color;
		private float opacity;

		public ShapePenColorCommand(int? color, float opacity)
		{
			this.color = color;
			this.opacity = opacity;
		}

		public ShapeDefinitionCommandType CommandType
		{
			get { return ShapeDefinitionCommandType.PenColor; }
		}

		public Bounds2 ShapeBounds
		{
			get { return null; }
		}

		public bool MovesPen
		{
			get { return false; }
		}

		public int? Color
		{
			get { return color; }
		}

		public float Opacity
		{
			get { return opacity; }
		}

		public override string ToString()
		{
			// A null color writes 'p:none' and drops the opacity; otherwise the color is written
			// as its integer value.
			return color.HasValue ? string.Format(CultureInfo.InvariantCulture, "p:{0},{1}", color.Value, opacity) : "p:none";
		}
	}
}
