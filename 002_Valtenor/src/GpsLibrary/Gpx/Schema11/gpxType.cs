/*
 * Maps the root of a GPX 1.1 file for XmlSerializer. Unlike GPX 1.0, the file's descriptive fields
 * live in a separate metadata element. Repeated waypoints, routes and tracks follow, and foreign
 * content sits in an extensions element instead of directly on the root.
 */
namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System.Xml.Serialization;

	/// <summary>
	/// The root element of a GPX 1.1 document (http://www.topografix.com/GPX/1/1).
	/// </summary>
	[System.Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	[XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/1", IsNullable = false)]
	public class gpxType
	{
		/// <summary>
		/// New instances write version "1.1".
		/// </summary>
		private string versionField = "1.1";

		[XmlElement("metadata")]
		public metadataType metadata { get; set; }

		[XmlElement("wpt")]
		public wptType[] wpt { get; set; }

		[XmlElement("rte")]
		public rteType[] rte { get; set; }

		[XmlElement("trk")]
		public trkType[] trk { get; set; }

		[XmlElement("extensions")]
		public extensionsType extensions { get; set; }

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
