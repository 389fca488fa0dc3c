/*
 * Maps one GPX 1.0 track point for XmlSerializer: lat and lon as attributes, everything else as
 * optional child elements. Unlike gpxWpt it has course and speed members and no Any member, so
 * foreign child elements of a trkpt are not kept.
 */
namespace Valtenor.GpsLibrary.Gpx.Schema10
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// A GPX 1.0 track point: a point with optional course and speed.
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
	public class gpxTrkTrksegTrkpt
	{
		public decimal ele { get; set; }

		/// <summary>
		/// Each Specified flag pairs with the value-type member just above it. XmlSerializer writes
		/// that element only when the flag is true and sets the flag when it reads the element, so
		/// false means absent and the value is then just its default.
		/// </summary>
		[XmlIgnore]
		public bool eleSpecified { get; set; }

		public DateTime time { get; set; }

		[XmlIgnore]
		public bool timeSpecified { get; set; }

		public decimal course { get; set; }

		[XmlIgnore]
		public bool courseSpecified { get; set; }

		public decimal speed { get; set; }

		[XmlIgnore]
		public bool speedSpecified { get; set; }

		public decimal magvar { get; set; }

		[XmlIgnore]
		public bool magvarSpecified { get; set; }

		public decimal geoidheight { get; set; }

		[XmlIgnore]
		public bool geoidheightSpecified { get; set; }

		public string name { get; set; }

		public string cmt { get; set; }

		public string desc { get; set; }

		public string src { get; set; }

		[XmlElement(DataType = "anyURI")]
		public string url { get; set; }

		public string urlname { get; set; }

		public string sym { get; set; }

		public string type { get; set; }

		/// <summary>
		/// GpxFixTypes turns this enum into the text form ("2d", "3d" …) held in
		/// ITrackPoint.FixType and back.
		/// </summary>
		public fixType fix { get; set; }

		[XmlIgnore]
		public bool fixSpecified { get; set; }

		[XmlElement(DataType = "nonNegativeInteger")]
		public string sat { get; set; }

		public decimal hdop { get; set; }

		[XmlIgnore]
		public bool hdopSpecified { get; set; }

		public decimal vdop { get; set; }

		[XmlIgnore]
		public bool vdopSpecified { get; set; }

		public decimal pdop { get; set; }

		[XmlIgnore]
		public bool pdopSpecified { get; set; }

		public decimal ageofdgpsdata { get; set; }

		[XmlIgnore]
		public bool ageofdgpsdataSpecified { get; set; }

		[XmlElement(DataType = "integer")]
		public string dgpsid { get; set; }

		/// <summary>
		/// lat and lon have no Specified flag, so they are always written, as 0 if never set.
		/// </summary>
		[XmlAttribute]
		public decimal lat { get; set; }

		[XmlAttribute]
		public decimal lon { get; set; }
	}
}
