namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG pattern; the viewport gives the tile size and the children are drawn into each tile.
	/// </summary>
	public class SvgPatternElement : SvgElementContainerBase, ISvgPatternElement
	{
		#region ISvgPatternElement Members

		public string PatternUnits
		{
			get;
			set;
		}

		public string PatternContentUnits
		{
			get;
			set;
		}

		#endregion
	}
}
