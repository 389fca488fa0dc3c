namespace Valtenor.Cartography.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// The standard paper sizes the user can pick: ISO 216 A0 to A6, B4 and B5, and the US
    /// Letter, Legal, Tabloid and Executive sizes (all in millimetres, long side first).
    /// </summary>
    public class PaperSizesRegistry
    {
        private readonly List<PaperSize> sizes = new List<PaperSize>();
        private readonly Dictionary<string, PaperSize> sizesByName = new Dictionary<string, PaperSize>(StringComparer.OrdinalIgnoreCase);

        public PaperSizesRegistry()
        {
            Register(new PaperSize("A0", 1189f, 841f));
            Register(new PaperSize("A1", 841f, 594f));
            Register(new PaperSize("A2", 594f, 420f));
            Register(new PaperSize("A3", 420f, 297f));
            Register(PaperSize.A4);
            Register(new PaperSize("A5", 210f, 148f));
            Register(new PaperSize("A6", 148f, 105f));
            Register(new PaperSize("B4", 353f, 250f));
            Register(new PaperSize("B5", 250f, 176f));
            Register(new PaperSize("Letter", 279.4f, 215.9f));
            Register(new PaperSize("Legal", 355.6f, 215.9f));
            Register(new PaperSize("Tabloid", 431.8f, 279.4f));
            Register(new PaperSize("Executive", 266.7f, 184.15f));
        }

        /// <summary>
        /// The sizes in registration order (A sizes first).
        /// </summary>
        public IEnumerable<PaperSize> EnumerateSizes()
        {
            return sizes;
        }

        /// <summary>
        /// Looks a size up by its name, ignoring case.
        /// </summary>
        /// <exception cref="ArgumentException">No size has that name.</exception>
        public PaperSize GetType(string paperType)
        {
            PaperSize size;
            if (!sizesByName.TryGetValue(paperType, out size))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown paper type '{0}'", paperType), "paperType");
            }

            return size;
        }

        private void Register(PaperSize size)
        {
            sizes.Add(size);
            sizesByName.Add(size.Name, size);
        }
    }
}
