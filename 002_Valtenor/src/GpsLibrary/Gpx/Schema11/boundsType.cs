namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Two lat/lon pairs giving the extent of the data.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class boundsType
	{
		[XmlAttribute]
		public decimal minlat { get; set; }

		[XmlAttribute]
		public decimal minlon { get; set; }

		[XmlAttribute]
		public decimal maxlat { get; set; }

		[XmlAttribute]
		public decimal maxlon { get; set; }
	}
}
