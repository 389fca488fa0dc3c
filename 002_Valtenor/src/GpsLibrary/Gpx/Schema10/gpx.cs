/*
 * Maps the root element of a GPX 1.0 file for XmlSerializer. The file's name, author and time
 * fields sit directly on the root. Waypoints, routes and tracks follow as repeated elements, and
 * child elements from other namespaces are kept in Any.
 */
namespace Valtenor.GpsLibrary.Gpx.Schema10
{
	using System;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// The root element of a GPX 1.0 document (http://www.topografix.com/GPX/1/0).
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
	[XmlRoot(Namespace = "http://www.topografix.com/GPX/1/0", IsNullable = false)]
	public class gpx
	{
		/// <summary>
		/// A new instance writes version "1.0" unless it is set to something else. Reading a file
		/// that carries the attribute replaces it.
		/// </summary>
		private string versionField = "1.0";

		public string name { get; set; }

		public string desc { get; set; }

		public string author { get; set; }

		public string email { get; set; }

		[XmlElement(DataType = "anyURI")]
		public string url { get; set; }

		public string urlname { get; set; }

		public DateTime time { get; set; }

		/// <summary>
		/// XmlSerializer writes time only when this is true and sets it when time is read, so false
		/// means the file had no time.
		/// </summary>
		[XmlIgnore]
		public bool timeSpecified { get; set; }

		public string keywords { get; set; }

		public boundsType bounds { get; set; }

		[XmlElement("wpt")]
		public gpxWpt[] wpt { get; set; }

		[XmlElement("rte")]
		public gpxRte[] rte { get; set; }

		[XmlElement("trk")]
		public gpxTrk[] trk { get; set; }

		[XmlAnyElement]
		public XmlElement[] Any { get; set; }

		[XmlAttribute]
		public string version
		{
			get { return versionField; }
			set { versionField = value; }
		}

		[XmlAttribute]
		public string creator { get; set; }
	}
}
