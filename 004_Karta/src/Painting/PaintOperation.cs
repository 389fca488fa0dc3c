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
    }
}
