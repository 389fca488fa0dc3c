/*
 * A painter tied to a MapPaintDocument, exposed as Document; SendToPainter passes a document on to
 * another painter. It also supports path buffering and disposal.
 */
using System;

namespace Karta.Painting.DocPainting
{
    public interface IMapPaintDocPainter : IPainter, IPathedTextPainter, IDisposable, IPathBuffering
    {
        MapPaintDocument Document
        {
            get;
        }

        void SendToPainter(MapPaintDocument document, IPainter painter);
    }
}
