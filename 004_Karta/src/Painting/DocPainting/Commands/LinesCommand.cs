/*
 * Wraps the given points in a new PointF2Array at construction. When painted, it hands that array
 * to the painter's DrawLines without using the document.
 */
using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	public class LinesCommand : IMapPaintDocCommand
	{
		private readonly IPointF2List points;
		
		public LinesCommand(IPointF2List points)
		{
			this.points = new PointF2Array(points);
		}
		
		public IPointF2List Points
		{
			get { return points; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.DrawLines(points);
		}
	}
}
