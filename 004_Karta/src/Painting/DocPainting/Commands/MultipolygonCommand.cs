/*
 * Pairs a paint operation with a path and, when painted, passes both unchanged to the painter's
 * PaintMultipolygon. The owning document plays no part, and both values are readable through
 * properties.
 */
using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	public class MultipolygonCommand : IMapPaintDocCommand
	{
		private readonly PaintOperation operation;
		private readonly PaintingPath path;

		public MultipolygonCommand(PaintOperation operation, PaintingPath path)
		{
			this.operation = operation;
			this.path = path;
		}

		public PaintOperation Operation
		{
			get { return operation; }
		}

		public PaintingPath Path
		{
			get { return path; }
		}

		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.PaintMultipolygon(operation, path);
		}
	}
}
