namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG group interface, implements the g element.
	/// </summary>
	public class SvgGElement : SvgElementContainerBase, ISvgGElement
	{
		#region ISvgGElement Members

		/// <summary>
		/// Marks a group to be treated as a layer; LayerLabel goes with it.
		/// </summary>
		public bool IsLayer
		{
			get;
			set;
		}

		public string LayerLabel
		{
			get;
			set;
		}

		#endregion
	}
}
