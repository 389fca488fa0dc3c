namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Information about a GPX 1.1 file.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class metadataType
	{
		public string name { get; set; }

		public string desc { get; set; }

		public personType author { get; set; }

		public copyrightType copyright { get; set; }

		[XmlElement("link")]
		public linkType[] link { get; set; }

		public DateTime time { get; set; }

		/// <summary>
		/// time is written only when this is true, and reading a time sets it.
		/// </summary>
		[XmlIgnore]
		public bool timeSpecified { get; set; }

		public string keywords { get; set; }

		public boundsType bounds { get; set; }

		public extensionsType extensions { get; set; }
	}
}
