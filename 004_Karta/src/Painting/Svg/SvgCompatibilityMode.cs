/*
 * Target application for SVG output: Inkscape or Illustrator.
 */
namespace Karta.Painting.Svg
{
    public enum SvgCompatibilityMode
    {
        Inkscape,

        Illustrator,
    }
}
