namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG defs container; everything it holds is drawn only through references.
	/// </summary>
	public class SvgDefsElement : SvgElementContainerBase, ISvgDefsElement
	{
	}
}
