/*
 * A GDI+ painter that draws to a Graphics given through SetGraphics with a width, height and a
 * flag saying whether it should be disposed, and that offers named buffers.
 */
using System;
using System.Drawing;

namespace Karta.Painting.Gdi
{
    public interface IGdiPainter : IPainter, IPathedTextPainter, IDisposable, ITextPrinter
    {
        void SetGraphics(Graphics graphics, int width, int height,
            bool shouldBeDisposed);

        GdiPainterBuffer GetBuffer(string bufferName);

        bool HasBuffer(string bufferName);
    }
}
