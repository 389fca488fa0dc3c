/*
 * Represents an SVG symbol element; all of its behaviour comes from the container base.
 */
namespace Karta.Painting.Svg.SvgDom
{
	public class SvgSymbolElement : SvgElementContainerBase, ISvgSymbolElement
	{
	}
}
