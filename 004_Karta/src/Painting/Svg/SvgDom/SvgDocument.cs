/*
 * Holds the document's root svg element, which callers set and read directly.
 */
namespace Karta.Painting.Svg.SvgDom
{
	public class SvgDocument : ISvgDocument
	{
		private ISvgSvgElement rootElement;

		#region ISvgDocument Members

		public ISvgSvgElement RootElement
		{
			get { return rootElement; }
			set { rootElement = value; }
		}

		#endregion
	}
}
