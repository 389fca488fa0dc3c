/*
 * Stores an ellipse as a centre and two radii with a paint operation, and turns it into a bounding
 * box when it is handed to the painter.
 */
namespace Karta.Painting.DocPainting.Commands
{
	public class EllipseCommand : IMapPaintDocCommand
	{
		private readonly PaintOperation operation;
		private readonly float x;
		private readonly float y;
		private readonly float rx;
		private readonly float ry;

		public EllipseCommand(PaintOperation operation, float x, float y, float rx, float ry)
		{
			this.operation = operation;
			this.x = x;
			this.y = y;
			this.rx = rx;
			this.ry = ry;
		}

		public PaintOperation Operation
		{
			get { return operation; }
		}

		public float X
		{
			get { return x; }
		}

		public float Y
		{
			get { return y; }
		}

		public float Rx
		{
			get { return rx; }
		}

		public float Ry
		{
			get { return ry; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			// Converts centre and radii into the box's corner and size: centre (10, 20) with radii
			// 4 and 3 gives corner (6, 17) and size 8 by 6.
			painter.PaintEllipse(operation, x - rx, y - ry, rx * 2f, ry * 2f);
		}
	}
}
