/*
 * A disposable registry of painters keyed by painter id, with registration, presence checks and a
 * list of all painters.
 */
using System;
using System.Collections.Generic;

namespace Karta.Painting
{
    public interface IPainterRegistry : IDisposable
    {
        IPainter GetPainter(string painterId);

        bool HasPainter(string painterId);

        ICollection<IPainter> ListAllPainters();

        void RegisterPainter(IPainter painter);
    }
}
