/*
 * Scaling choice for Illustrator output: user defined, or automatic rescale above a maximum.
 */
namespace Karta.Painting.Svg
{
    public enum SvgIllustratorRenderingScalingMode
    {
        UserDefined,

        AutoRescaleIfExceedsMaximum,
    }
}
