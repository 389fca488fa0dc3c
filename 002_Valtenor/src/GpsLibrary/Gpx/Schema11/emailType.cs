namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// An e-mail address split in two parts (id @ domain) to hinder harvesting.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class emailType
	{
		[XmlAttribute]
		public string id { get; set; }

		[XmlAttribute]
		public string domain { get; set; }
	}
}
