/*
 * Factory for SVG converters aimed at Inkscape or Illustrator; the Illustrator one takes a
 * rendering scaling mode.
 */
using Valtenor.Common.Misc;

namespace Karta.Painting.Svg
{
    public interface ISvgConvertersFactory : IFactory
    {
        ISvgConverterForInkscape CreateSvgConverterForInkscape();
        
        ISvgConverterForIllustrator CreateSvgConverterForIllustrator(
            SvgIllustratorRenderingScalingMode renderingScalingMode);
    }
}
