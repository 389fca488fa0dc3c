using System;
using System.Collections.Generic;
using System.Globalization;

namespace Karta.Painting
{
    /// <summary>
    /// Keeps painters by their PainterId; a painter registered under an id already taken replaces
    /// the earlier one. Disposing the registry disposes every registered painter.
    /// </summary>
    public class PainterRegistry : IPainterRegistry
    {
        private readonly Dictionary<string, IPainter> painters = new Dictionary<string, IPainter>();
        private bool disposed;

        /// <summary>
        /// An unknown id throws KeyNotFoundException.
        /// </summary>
        public IPainter GetPainter(string painterId)
        {
            IPainter painter;
            if (!painters.TryGetValue(painterId, out painter))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Painter '{0}' is not registered.", painterId));
            }
            return painter;
        }

        public bool HasPainter(string painterId)
        {
            return painters.ContainsKey(painterId);
        }

        /// <summary>
        /// Returns a copy, so the caller may change it without affecting the registry.
        /// </summary>
        public ICollection<IPainter> ListAllPainters()
        {
            return new List<IPainter>(painters.Values);
        }

        public void RegisterPainter(IPainter painter)
        {
            painters[painter.PainterId] = painter;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    foreach (IPainter painter in painters.Values)
                    {
                        painter.Dispose();
                    }
                    painters.Clear();
                }
                disposed = true;
            }
        }
    }
}
