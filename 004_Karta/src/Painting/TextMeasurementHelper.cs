/*
 * Sums per-glyph widths to measure a whole string or an inclusive range of characters.
 */
namespace Karta.Painting
{
    public static class TextMeasurementHelper
    {
        public static float GetTotalTextWidth(float[] glyphWidths)
        {
            // An empty array gives an end index of -1, so the loop never runs and the width is 0.
            return GetTextSubstringWidth(glyphWidths, 0, glyphWidths.Length - 1);
        }

        public static float GetTextSubstringWidth(float[] glyphWidths, int startingChar, int endingChar)
        {
            float width = 0f;

            for (int i = startingChar; i <= endingChar; i++)
            {
                width += glyphWidths[i];
            }

            return width;
        }
    }
}
