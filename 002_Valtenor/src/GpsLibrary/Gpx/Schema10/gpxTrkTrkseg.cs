namespace Valtenor.GpsLibrary.Gpx.Schema10
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// A continuous span of GPX 1.0 track points.
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
	public class gpxTrkTrkseg
	{
		[XmlElement("trkpt")]
		public gpxTrkTrksegTrkpt[] trkpt { get; set; }
	}
}
