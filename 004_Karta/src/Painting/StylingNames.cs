/*
 * Constant string keys for styling properties, so code that writes a style and code that reads it
 * use the same spelling. Keys are lowercase and hyphenated, and their prefixes group them into
 * fill, font, line, pen, painting and text settings. Some constant names do not match their keys
 * word for word, so code should use the constants rather than strings built from the names.
 */
namespace Karta.Painting
{
    public static class StylingNames
    {
        public const string FillColor = "fill-color";

        public const string FillHatch = "fill-hatch";

        /// <summary>
        /// The key is fill-hatch-color, shorter than the constant name; FillHatchSecondColorOpacity
        /// likewise maps to fill-hatch-opacity.
        /// </summary>
        public const string FillHatchSecondColor = "fill-hatch-color";

        public const string FillHatchSecondColorOpacity = "fill-hatch-opacity";

        public const string FillOpacity = "fill-opacity";

        public const string FillTextureImage = "fill-texture-image";

        public const string FontBold = "font-bold";

        public const string FontColor = "font-color";

        public const string FontFamily = "font-family";

        public const string FontItalic = "font-italic";

        public const string FontOpacity = "font-opacity";

        public const string FontSize = "font-size";

        public const string FontStretch = "font-stretch";

        public const string FontUnderlined = "font-underlined";

        public const string LineDashes = "line-dashes";

        /// <summary>
        /// The key is line-style, without the word dash.
        /// </summary>
        public const string LineDashStyle = "line-style";

        public const string LineEndCap = "line-end-cap";

        public const string LineHatch = "line-hatch";

        /// <summary>
        /// Line hatch keys follow the fill pattern: line-hatch-color and line-hatch-opacity.
        /// </summary>
        public const string LineHatchSecondColor = "line-hatch-color";

        public const string LineHatchSecondColorOpacity = "line-hatch-opacity";

        public const string LineJoin = "line-join";

        public const string LineStartCap = "line-start-cap";

        /// <summary>
        /// The one painting-prefixed key, for antialiased smoothing.
        /// </summary>
        public const string PaintingSmoothingAntialiased = "painting-smoothing-antialiased";

        public const string PenColor = "pen-color";

        public const string PenOpacity = "pen-opacity";

        public const string PenWidth = "pen-width";

        public const string TextLetterSpacing = "text-letter-spacing";

        public const string TextLineSpacing = "text-line-spacing";

        public const string TextOutlineColor = "text-outline-color";

        public const string TextOutlineOpacity = "text-outline-opacity";

        public const string TextOutlineWidth = "text-outline-width";
    }
}
