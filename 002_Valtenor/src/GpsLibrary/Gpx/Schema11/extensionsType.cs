namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// Elements from other schemas, kept as they are.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class extensionsType
	{
		[XmlAnyElement]
		public XmlElement[] Any { get; set; }
	}
}
