using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG desc: a longer description of its parent element; it draws nothing.
	/// </summary>
	public class SvgDescElement : SvgStylableElementBase, ISvgDescElement
	{
		public SvgDescElement(string text)
		{
			Text = text;
		}

		#region ISvgDescElement Members

		public string Text
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// A description is never drawn, so it has no bounds.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return null;
		}
	}
}
