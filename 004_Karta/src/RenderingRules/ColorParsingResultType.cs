namespace Karta.RenderingRules
{
    /// <summary>
    /// Older names of the <see cref="ParsedColorResultMode"/> values, as some callers of
    /// <see cref="ParsedColor.ResultMode"/> still use them.
    /// </summary>
    public static class ColorParsingResultType
    {
        /// <summary>
        /// The text is a complete, valid color: the same as <see cref="ParsedColorResultMode.ColorOk"/>.
        /// </summary>
        public const ParsedColorResultMode Exact = ParsedColorResultMode.ColorOk;
    }
}
