namespace Valtenor.Cartography.Printing
{
    using System.Globalization;

    /// <summary>
    /// A named paper size in millimetres. PaperWidth is the long side and PaperHeight the short
    /// one (the sheet lying in landscape), which is how Paper turns it by its orientation.
    /// </summary>
    public class PaperSize
    {
        /// <summary>
        /// The name of sizes the user typed in rather than picked from the registry.
        /// </summary>
        public const string CustomSizeName = "custom";

        private readonly string name;
        private readonly float paperWidth;
        private readonly float paperHeight;

        public PaperSize(string name, float paperWidth, float paperHeight)
        {
            this.name = name;
            this.paperWidth = paperWidth;
            this.paperHeight = paperHeight;
        }

        /// <summary>
        /// ISO 216 A4, 297 x 210 mm.
        /// </summary>
        public static PaperSize A4
        {
            get { return new PaperSize("A4", 297f, 210f); }
        }

        public string Name
        {
            get { return name; }
        }

        public float PaperWidth
        {
            get { return paperWidth; }
        }

        public float PaperHeight
        {
            get { return paperHeight; }
        }

        /// <summary>
        /// A size named "custom" with the given dimensions.
        /// </summary>
        public static PaperSize CustomSize(float paperWidth, float paperHeight)
        {
            return new PaperSize(CustomSizeName, paperWidth, paperHeight);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1} x {2} mm)", name, paperWidth, paperHeight);
        }
    }
}
