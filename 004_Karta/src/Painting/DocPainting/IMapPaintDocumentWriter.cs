/*
 * Contract for writing out a whole MapPaintDocument.
 */
namespace Karta.Painting.DocPainting
{
    public interface IMapPaintDocumentWriter
    {
        void WriteDocument(MapPaintDocument doc);
    }
}
