/*
 * Maps a GPX 1.1 person: a name, an e-mail address split into id and domain, and one link.
 */
namespace Valtenor.GpsLibrary.Gpx.Schema11
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// A person or organization.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
	public class personType
	{
		public string name { get; set; }

		public emailType email { get; set; }

		public linkType link { get; set; }
	}
}
