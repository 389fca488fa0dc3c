using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG SVG interface, implements the svg element.
	/// </summary>
	public class SvgSvgElement : SvgElementContainerBase, ISvgSvgElement
	{
	}
}
