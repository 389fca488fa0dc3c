/*
 * Kerning and metric data for one typeface family and style. Every getter returns a nullable
 * float, so a value can be absent, and each has a matching setter.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Karta.Painting.Gdi
{
    public interface ITypefaceKerningInfo
    {
        string Family
        {
            get;
        }

        FontStyle Style
        {
            get;
        }

        float? GetGlyphWidth(char glyph);

        /// <summary>
        /// The kerned width belongs to a glyph followed by nextGlyph, so the same glyph can have a
        /// different width before each neighbour; width setters take normalized widths.
        /// </summary>
        float? GetGlyphKernedWidth(char glyph, char nextGlyph);

        /// <summary>
        /// CA1024 is suppressed for the two height getters, which stay methods rather than
        /// properties.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        float? GetTypefaceHeight();

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        float? GetTypefaceLineHeight();

        void SetGlyphWidth(char glyph, float normalizedWidth);

        void SetGlyphKernedWidth(char glyph, char nextGlyph, float normalizedWidth);

        void SetTypefaceHeight(float height);

        void SetTypefaceLineHeight(float lineHeight);
    }
}
