namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// A link to a web page or file about a GPX element (GPX linkType; in GPX 1.0 the url and
	/// urlname elements).
	/// </summary>
	public class Link
	{
		public Link()
		{
		}

		public Link(string href, string text)
		{
			Href = href;
			Text = text;
		}

		/// <summary>
		/// The address.
		/// </summary>
		public string Href { get; set; }

		/// <summary>
		/// The text shown for the link.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// The MIME type of the content.
		/// </summary>
		public string Type { get; set; }
	}
}
