namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// The copyright holder, year and licence of a GPX file.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class copyrightType
	{
		[XmlElement(DataType = "gYear")]
		public string year { get; set; }

		[XmlElement(DataType = "anyURI")]
		public string license { get; set; }

		[XmlAttribute]
		public string author { get; set; }
	}
}
