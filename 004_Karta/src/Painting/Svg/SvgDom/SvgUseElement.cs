/*
 * Represents an SVG use element that points to other content through its href.
 */
using System;
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgUseElement : SvgStylableTransformableElementBase, ISvgUseElement
	{
		private string href;

		#region ISvgUseElement Members

		public string Href
		{
			get { return href; }
			set { href = value; }
		}

		#endregion

		public override Bounds2 CalculateBounds()
		{
			// Always throws, so code that computes bounds must not reach a use element.
			throw new NotSupportedException();
		}
	}
}
