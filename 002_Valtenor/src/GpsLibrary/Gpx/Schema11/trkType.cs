/*
 * Maps a GPX 1.1 track for XmlSerializer. Its name, cmt, desc, src and number fields match what
 * GpxTranslation.FillTrack takes, and its points come in trkseg segments.
 */
namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// A track: an ordered list of segments of recorded points.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class trkType
	{
		public string name { get; set; }

		public string cmt { get; set; }

		public string desc { get; set; }

		public string src { get; set; }

		[XmlElement("link")]
		public linkType[] link { get; set; }

		/// <summary>
		/// Stays text; ParseNumber gives null for a missing value or one such as "x" that is not an
		/// integer.
		/// </summary>
		[XmlElement(DataType = "nonNegativeInteger")]
		public string number { get; set; }

		public string type { get; set; }

		public extensionsType extensions { get; set; }

		/// <summary>
		/// Each trkseg is one entry in file order, and a segment without points still counts.
		/// </summary>
		[XmlElement("trkseg")]
		public trksegType[] trkseg { get; set; }
	}
}
