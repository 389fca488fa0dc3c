/*
 * Records one shape to be painted at several placements with a given paint operation, and hands
 * all of it to the painter's PaintShapes in one call.
 */
using System.Collections.Generic;

using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	public class ShapeCommand : IMapPaintDocCommand
	{
		private readonly PaintOperation operation;
		private readonly IShape shape;
		/// <summary>
		/// Copied from the caller's sequence in the constructor; a null sequence makes AddRange
		/// throw ArgumentNullException.
		/// </summary>
		private readonly List<ShapePlacement> placements = new List<ShapePlacement>();
		
		public ShapeCommand(PaintOperation operation, IShape shape, IEnumerable<ShapePlacement> placements)
		{
			this.operation = operation;
			this.shape = shape;
			this.placements.AddRange(placements);
		}

		public PaintOperation Operation
		{
			get { return operation; }
		}
		
		public IShape Shape
		{
			get { return shape; }
		}
		
		/// <summary>
		/// Returns the live list, so edits made through it change what Paint draws.
		/// </summary>
		public IList<ShapePlacement> Placements
		{
			get { return placements; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.PaintShapes(operation, shape, placements);
		}
	}
}
