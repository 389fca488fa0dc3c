namespace Karta.Painting
{
    /// <summary>
    /// Whether a shape is outlined, filled or both.
    /// </summary>
    public enum PaintOperation
    {
        Outline,

        Fill,

        FillAndOutline,

        /// <summary>
        /// Same as FillAndOutline; the name some map elements use.
        /// </summary>
        FillAndDraw = FillAndOutline,
    }
}
