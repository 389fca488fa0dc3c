/*
 * Carries no data and, when painted, only calls the painter's Clear, ignoring the document.
 */
namespace Karta.Painting.DocPainting.Commands
{
	public class ClearCommand : IMapPaintDocCommand
	{		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.Clear();
		}
	}
}
