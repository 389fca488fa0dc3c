/*
 * Records a text string with an anchor point, a maximum width, and horizontal and vertical
 * alignment. When painted, it passes all of them unchanged to the painter's DrawText; the owning
 * document is not used.
 */
namespace Karta.Painting.DocPainting.Commands
{
	public class TextCommand : IMapPaintDocCommand
	{
		private readonly string text;
		private readonly float x;
		private readonly float y;
		private readonly float maxWidth;
		private readonly Alignment horizontalAlign;
		private readonly Alignment verticalAlign;
		
		public TextCommand(string text, float x, float y, float maxWidth, Alignment horizontalAlign, Alignment verticalAlign)
		{
			this.text = text;
			this.x = x;
			this.y = y;
			this.maxWidth = maxWidth;
			this.horizontalAlign = horizontalAlign;
			this.verticalAlign = verticalAlign;
		}
		
		public string Text
		{
			get { return text; }
		}
		
		public float X
		{
			get { return x; }
		}
		
		public float Y
		{
			get { return y; }
		}
		
		public float MaxWidth
		{
			get { return maxWidth; }
		}
		
		public Alignment HorizontalAlign
		{
			get { return horizontalAlign; }
		}
		
		public Alignment VerticalAlign
		{
			get { return verticalAlign; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			// VerticalAlign is the property, which returns the verticalAlign field, so the value
			// passed is the stored vertical alignment.
			painter.DrawText(text, x, y, maxWidth, horizontalAlign, VerticalAlign);
		}
	}
}
