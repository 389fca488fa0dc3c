/*
 * Which text parts to paint: everything, the outline only, or the inner part.
 */
namespace Karta.Painting
{
    public enum TextPaintingMode
    {
        PaintEverything,

        PaintOutline,

        PaintInner
    }
}
