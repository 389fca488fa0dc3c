namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG clipPath; its children give the clipping outline.
	/// </summary>
	public class SvgClipPathElement : SvgElementContainerBase, ISvgClipPathElement
	{
		#region ISvgClipPathElement Members

		/// <summary>
		/// "userSpaceOnUse" or "objectBoundingBox"; null leaves the SVG default.
		/// </summary>
		public string ClipPathUnits
		{
			get;
			set;
		}

		#endregion
	}
}
