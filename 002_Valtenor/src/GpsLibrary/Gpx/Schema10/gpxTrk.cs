/*
 * Maps a GPX 1.0 track for XmlSerializer. It has the same descriptive fields as gpxRte, but its
 * points are split into trkseg segments instead of listed directly.
 */
namespace Valtenor.GpsLibrary.Gpx.Schema10
{
	using System;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// A GPX 1.0 track.
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
	public class gpxTrk
	{
		public string name { get; set; }

		public string cmt { get; set; }

		public string desc { get; set; }

		public string src { get; set; }

		[XmlElement(DataType = "anyURI")]
		public string url { get; set; }

		public string urlname { get; set; }

		[XmlElement(DataType = "nonNegativeInteger")]
		public string number { get; set; }

		[XmlAnyElement]
		public XmlElement[] Any { get; set; }

		/// <summary>
		/// Each trkseg element becomes one entry, in file order. GpxTranslation.ReadSegment turns a
		/// segment with no points into an empty segment.
		/// </summary>
		[XmlElement("trkseg")]
		public gpxTrkTrkseg[] trkseg { get; set; }
	}
}
