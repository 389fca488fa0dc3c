using System;
using System.Globalization;
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// SVG image; its place and size are held in the viewport (x and y may be left unset, meaning
	/// 0), and the picture is either referenced by Href or embedded as a data URI.
	/// </summary>
	public class SvgImageElement : SvgStylableTransformableElementBase, ISvgImageElement
	{
		private string href;

		#region ISvgImageElement Members

		public string Href
		{
			get { return href; }
			set { href = value; }
		}

		#endregion

		/// <summary>
		/// Embeds the image bytes in Href as a base64 data URI, e.g. format "png" gives
		/// "data:image/png;base64,...".
		/// </summary>
		public void EmbedImage(string imageFormat, byte[] imageData)
		{
			href = string.Format(CultureInfo.InvariantCulture, "data:image/{0};base64,{1}",
				imageFormat.ToLowerInvariant(), Convert.ToBase64String(imageData));
		}

		/// <summary>
		/// Appends matrix(a,b,c,d,e,f) to the transform list.
		/// </summary>
		public void AddMatrix(double a, double b, double c, double d, double e, double f)
		{
			Transformations.Add(new SvgTransformation("matrix", a, b, c, d, e, f));
		}

		/// <summary>
		/// The viewport rectangle before any transform; unset x or y count as 0. Without a viewport
		/// size there are no bounds.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			if (Viewport == null || Viewport.Width == null || Viewport.Height == null)
			{
				return null;
			}
			double x = Viewport.X != null ? Viewport.X.Value : 0;
			double y = Viewport.Y != null ? Viewport.Y.Value : 0;
			return Bounds2.FromXYWH(x, y, Viewport.Width.Value, Viewport.Height.Value);
		}
	}
}
