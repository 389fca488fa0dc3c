/*
 * Records text to be laid along a polyline, with a start position, a direction flag, a compression
 * factor, an offset from the line and horizontal alignment. Painting requires the painter to also
 * implement IPathedTextPainter, because Paint casts it to that interface.
 */
using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	public class TextOnPathCommand : IMapPaintDocCommand
	{
		private readonly string text;
		private readonly PointF2Array points;
		private readonly float position;
		private readonly bool forwardDirection;
		private readonly float textCompression;
		private readonly float lineOffset; 
		private readonly Alignment horizontalAlign;
		
		public TextOnPathCommand(string text, IPointF2List points, float position, bool forwardDirection,
		                         float textCompression, float lineOffset, Alignment horizontalAlign)
		{
			this.text = text;
			this.points = new PointF2Array(points);
			this.position = position;
			this.forwardDirection = forwardDirection;
			this.textCompression = textCompression;
			this.lineOffset = lineOffset;
			this.horizontalAlign = horizontalAlign;
		}
		
		public string Text
		{
			get { return text; }
		}
		
		/// <summary>
		/// Exposes the PointF2Array built in the constructor, not the list that was passed in.
		/// </summary>
		public PointF2Array Points
		{
			get { return points; }
		}
		
		public float Position
		{
			get { return position; }
		}
		
		public bool ForwardDirection
		{
			get { return forwardDirection; }
		}
		
		public float TextCompression
		{
			get { return textCompression; }
		}
		
		public float LineOffset
		{
			get { return lineOffset; }
		}
		
		public Alignment HorizontalAlign
		{
			get { return horizontalAlign; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			// The explicit cast throws InvalidCastException when the painter lacks
			// IPathedTextPainter. A null painter passes the cast and fails on the call below.
			IPathedTextPainter textPainter = (IPathedTextPainter)painter;
			// The final argument is always null here; this command offers no way to set it.
			textPainter.DrawText(text, points, position, forwardDirection, textCompression, lineOffset, horizontalAlign, null);
		}
	}
}
