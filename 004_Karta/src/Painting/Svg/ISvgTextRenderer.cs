/*
 * Renders text and text-on-path commands with a style into an SVG container; Initialize supplies
 * the document builder, generator settings and a flag for unsupported text symbols. It is also an
 * ITextPrinter.
 */
using Karta.Painting.DocPainting.Commands;
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg
{
    public interface ISvgTextRenderer : ITextPrinter
    {
        void Initialize(SvgDocumentBuilder documentBuilder,
            SvgGeneratorSettings svgGeneratorSettings, bool textSymbolsNotSupported);

        void Render(TextCommand command, Valtenor.Cartography.PaintStyling style,
            ISvgElementContainer svgContainer);

        void Render(TextOnPathCommand command, Valtenor.Cartography.PaintStyling style,
            ISvgElementContainer svgContainer);
    }
}
