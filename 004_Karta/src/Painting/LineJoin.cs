/*
 * Line join styles: bevel, round or miter; Bevel is zero.
 */
namespace Karta.Painting
{
    public enum LineJoin
    {
        Bevel,

        Round,

        Miter,
    }
}
