/*
 * Factory for the three painter kinds: GDI, map paint document and Raphael.
 */
using Valtenor.Common.Misc;
using Karta.Painting.DocPainting;
using Karta.Painting.Gdi;
using Karta.Painting.Raphael;

namespace Karta.Painting
{
    public interface IPainterFactory : IFactory
    {
        IGdiPainter CreateGdiPainter();

        IMapPaintDocPainter CreateMapPaintDocPainter();

        IRaphaelPainter CreateRaphaelPainter();
    }
}
