/*
 * Holds a pen dash style command, which has no bounds and does not move the pen.
 */
using System;
using System.Globalization;
using Valtenor.Geometry;
using Karta.Painting;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapePenStyleCommand : IShapeDefinitionCommand
	{
		private readonly DashStyle style;

		public ShapePenStyleCommand(DashStyle style)
		{
			this.style = style;
		}

		public ShapeDefinitionCommandType CommandType
		{
			get { return ShapeDefinitionCommandType.PenStyle; }
		}

		public Bounds2 ShapeBounds
		{
			get { return null; }
		}

		public bool MovesPen
		{
			get { return false; }
		}

		public DashStyle Style
		{
			get { return style; }
		}

		public override string ToString()
		{
			// Writes the enum name in lower case; the parser matches names without regard to case,
			// so this text parses back to the same style.
			return string.Format(CultureInfo.InvariantCulture, "ps:{0}", style.ToString().ToLowerInvariant());
		}
	}
}
