/*
 * A paint-document command that paints itself onto a painter, given its owning document.
 */
namespace Karta.Painting.DocPainting.Commands
{
    public interface IMapPaintDocCommand
    {
        void Paint(IPainter painter, MapPaintDocument ownerDocument);
    }
}
