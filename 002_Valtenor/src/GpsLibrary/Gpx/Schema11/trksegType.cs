namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// A continuous span of track points.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class trksegType
	{
		[XmlElement("trkpt")]
		public wptType[] trkpt { get; set; }

		public extensionsType extensions { get; set; }
	}
}
