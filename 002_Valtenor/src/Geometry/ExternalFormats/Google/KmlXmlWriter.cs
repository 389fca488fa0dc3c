/*
 * Serializes a KML document tree to an XML file opened through the injected file system. Write
 * emits the kml root, and WriteElement turns the document's root element into one Folder. Each
 * child of that Folder goes to WriteGroundOverlay, which writes the optional Icon and LatLonBox,
 * with WriteDouble formatting each box edge. Every element is written in the KML 2.2 namespace.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Valtenor.Common.FileSystem;

namespace Valtenor.Geometry.ExternalFormats.Google
{
	/// <summary>
	/// Writes a KML 2.2 document as XML (UTF-8): the root element becomes a Folder holding its
	/// objects.
	/// </summary>
	public class KmlXmlWriter : IKmlWriter
	{
		public const string KmlNamespace = "http://www.opengis.net/kml/2.2";

		private readonly IFileSystem fileSystem;

		public KmlXmlWriter(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		public void Write(IKmlDocument kmlDocument, string fileName)
		{
			if (kmlDocument == null)
				throw new ArgumentNullException("kmlDocument");

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// UTF-8 without a byte order mark, so the file begins directly with the XML
			// declaration.
			settings.Encoding = new UTF8Encoding(false);

			using (Stream stream = fileSystem.OpenFileToWrite(fileName))
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("kml", KmlNamespace);
				// A document without a root element produces an empty kml element.
				if (kmlDocument.RootElement != null)
					WriteElement(writer, kmlDocument.RootElement);
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		private static void WriteElement(XmlWriter writer, IKmlElement element)
		{
			writer.WriteStartElement("Folder", KmlNamespace);
			foreach (IKmlObject obj in element.Objects)
			{
				IGroundOverlay groundOverlay = obj as IGroundOverlay;
				// Any other object type stops the write with NotSupportedException.
				if (groundOverlay == null)
					throw new NotSupportedException("Unsupported KML object " + obj.GetType().Name);
				WriteGroundOverlay(writer, groundOverlay);
			}
			writer.WriteEndElement();
		}

		private static void WriteGroundOverlay(XmlWriter writer, IGroundOverlay overlay)
		{
			writer.WriteStartElement("GroundOverlay", KmlNamespace);
			if (overlay.Icon != null)
			{
				writer.WriteStartElement("Icon", KmlNamespace);
				writer.WriteElementString("href", KmlNamespace, overlay.Icon.Href);
				writer.WriteEndElement();
			}

			// An overlay without a box is written with no LatLonBox element at all.
			if (overlay.LatLonBox != null)
			{
				writer.WriteStartElement("LatLonBox", KmlNamespace);
				WriteDouble(writer, "north", overlay.LatLonBox.North);
				WriteDouble(writer, "south", overlay.LatLonBox.South);
				WriteDouble(writer, "east", overlay.LatLonBox.East);
				WriteDouble(writer, "west", overlay.LatLonBox.West);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private static void WriteDouble(XmlWriter writer, string name, double value)
		{
			// The round-trip format in the invariant culture keeps full precision and always uses
			// a dot as the separator, so 46.5 is written as 46.5 under any thread culture.
			writer.WriteElementString(name, KmlNamespace, value.ToString("R", CultureInfo.InvariantCulture));
		}
	}
}
