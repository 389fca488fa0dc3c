/*
 * Holds a pen width command, which has no bounds and does not move the pen.
 */
using System.Globalization;
using Valtenor.Geometry;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapePenWidthCommand : IShapeDefinitionCommand
	{
		private readonly float width;

		public ShapePenWidthCommand(float width)
		{
			this.width = width;
		}

		public ShapeDefinitionCommandType CommandType
		{
			get { return ShapeDefinitionCommandType.PenWidth; }
		}

		public Bounds2 ShapeBounds
		{
			get { return null; }
		}

		public bool MovesPen
		{
			get { return false; }
		}

		public float Width
		{
			get { return width; }
		}

		/// <summary>
		/// The invariant culture keeps '.' as the decimal point, so 1.5 gives 'pw:1.5', which
		/// ParsePenWidthCommand accepts.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "pw:{0}", width);
		}
	}
}
