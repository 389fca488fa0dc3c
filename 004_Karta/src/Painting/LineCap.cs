/*
 * Line cap shapes: none, round, square or triangle.
 */
namespace Karta.Painting
{
    public enum LineCap
    {
        None,

        Round,

        Square,

        Triangle,
    }
}
