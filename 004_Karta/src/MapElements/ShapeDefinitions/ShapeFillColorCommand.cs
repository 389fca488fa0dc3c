/*
 * Holds a fill color command, made of an optional ARGB color, where null stands for 'none', and an
 * opacity; it has no bounds and does not move the pen.
 */
using System.Globalization;
using Valtenor.Geometry;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapeFillColorCommand : IShapeDefinitionCommand
	{
		private int? color;
		private float opacity;

		public ShapeFillColorCommand(int? color, float opacity)
		{
			this.color = color;
			this.opacity = opacity;
		}

		public ShapeDefinitionCommandType CommandType
		{
			get { return ShapeDefinitionCommandType.FillColor; }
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

		/// <summary>
		/// A null color writes 'f:none' and drops the opacity; otherwise the color is written as
		/// its integer value.
		/// </summary>
		public override string ToString()
		{
			return color.HasValue ? string.Format(CultureInfo.InvariantCulture, "f:{0},{1}", color.Value, opacity) : "f:none";
		}
	}
}
