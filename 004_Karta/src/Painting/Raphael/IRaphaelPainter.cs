/*
 * A painter given a TextWriter through SetWriter.
 */
using System;
using System.IO;

namespace Karta.Painting.Raphael
{
    public interface IRaphaelPainter : IPainter, IPathedTextPainter, IDisposable
    {
        void SetWriter(TextWriter writer);
    }
}
