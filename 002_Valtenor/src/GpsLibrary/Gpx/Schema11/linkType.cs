namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// A link to an external resource, with optional text and MIME type.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class linkType
	{
		public string text { get; set; }

		public string type { get; set; }

		[XmlAttribute(DataType = "anyURI")]
		public string href { get; set; }
	}
}
