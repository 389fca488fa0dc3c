using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG title: the short text shown for its parent element; it draws nothing.
	/// </summary>
	public class SvgTitleElement : SvgStylableElementBase, ISvgTitleElement
	{
		public SvgTitleElement(string text)
		{
			Text = text;
		}

		#region ISvgTitleElement Members

		public string Text
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// A title is never drawn, so it has no bounds.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return null;
		}
	}
}
