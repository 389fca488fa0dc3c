using System.Drawing;

namespace Deska.Theming
{
    /// <summary>
    /// Fonts, colours and images of the user interface. A new theme holds the default look; the
    /// image values are resource ids of files in the icons folder.
    /// </summary>
    public class Theme
    {
        public Theme()
        {
            MainFontFamilyName = "Microsoft Sans Serif";
            MainFontSize = 9f;
            MainFontSmallerSize = 8f;
            CaptionFontFamilyName = "Microsoft Sans Serif";
            CaptionFontSize = 10f;
            ColorBackgroundLight = Color.FromArgb(235, 240, 248).ToArgb();
            TabCloseButtonDefaultImageResource = "tab-close.png";
            TabCloseButtonHoverImageResource = "tab-close-hover.png";
        }

        public string MainFontFamilyName { get; set; }

        public float MainFontSize { get; set; }

        public float MainFontSmallerSize { get; set; }

        public string CaptionFontFamilyName { get; set; }

        public float CaptionFontSize { get; set; }

        /// <summary>
        /// Packed ARGB colour, as the Texo elements take colours.
        /// </summary>
        public int ColorBackgroundLight { get; set; }

        public string TabCloseButtonDefaultImageResource { get; set; }

        public string TabCloseButtonHoverImageResource { get; set; }
    }
}
