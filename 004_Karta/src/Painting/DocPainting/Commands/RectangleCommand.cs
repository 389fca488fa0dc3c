namespace Karta.Painting.DocPainting.Commands
{
	/// <summary>
	/// A bitmap paint command that tells the painter to draw a rectangle of given
	/// <see cref="PaintOperation"/> to the image.
	/// </summary>
	public class RectangleCommand : IMapPaintDocCommand
	{
		private readonly PaintOperation operation;
		private readonly float x;
		private readonly float y;
		private readonly float width;
		private readonly float height;

		public RectangleCommand(PaintOperation operation, float x, float y, float width, float height)
		{
			this.operation = operation;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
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

		public float Width
		{
			get { return width; }
		}

		public float Height
		{
			get { return height; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			// X and Y are the top-left corner, unlike EllipseCommand, which records a centre
			// point.
			painter.PaintRectangle(operation, x, y, width, height);
		}
	}
}
