/*
 * Draws SVG content onto a Graphics within an integer rectangle.
 */
namespace Karta.Painting.Svg.Rendering
{
    public interface ISvgRenderer
    {
        void Draw(System.Drawing.Graphics graphics, int x, int y,
            int width, int height);
    }
}
