/*
 * Serializes an in-memory OSM data set into an indented OSM XML 0.6 document. The file overload
 * opens a stream through the file-system abstraction and hands it to the stream overload, which
 * does all the writing. A single pass writes the osm root, then bounds, notes, nodes, ways and
 * relations in that fixed order, each group in the enumeration order of the data source. Shared
 * helpers write the id, the optional metadata attributes and the tag children for every object
 * kind. Every number is formatted with the invariant culture, so the output does not depend on the
 * current culture.
 */
namespace Valtenor.OsmLibrary
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using log4net;
    using Valtenor.Common.FileSystem;

    /// <summary>
    /// Writes OSM data as an OSM XML (API 0.6) file: bounds, notes, nodes, ways and relations.
    /// </summary>
    public class OsmXmlWriter
    {
        /// <summary>
        /// Shared by all instances and used only to log the target file name before writing.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(OsmXmlWriter));

        /// <summary>
        /// Writes the data to the file.
        /// </summary>
        /// <param name="osmFileName">The file name.</param>
        /// <param name="fileSystem">The file system.</param>
        /// <param name="osmData">The data to write.</param>
        public void Write(string osmFileName, IFileSystem fileSystem, IInMemoryOsmDataSource osmData)
        {
            // The check avoids formatting the message when info logging is switched off.
            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Writing OSM XML file '{0}'", osmFileName);
            }

            // The using block closes the stream. The XmlWriter created by the stream overload
            // flushes on dispose but leaves the stream open, because CloseOutput keeps its default
            // of false.
            using (Stream stream = fileSystem.OpenFileToWrite(osmFileName))
            {
                this.Write(stream, osmData);
            }
        }

        /// <summary>
        /// Writes the data to the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="osmData">The data to write.</param>
        public void Write(Stream stream, IInMemoryOsmDataSource osmData)
        {
            if (osmData == null)
            {
                throw new ArgumentNullException("osmData");
            }

            // UTF8Encoding(false) writes no byte order mark, and each nesting level is indented by
            // two spaces.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                IndentChars = "  ",
            };

            // Disposing the writer flushes its buffered output into the stream, so all content is
            // written before the caller's stream is used or closed.
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("osm");
                writer.WriteAttributeString("version", "0.6");
                writer.WriteAttributeString("generator", "Valtenor.OsmLibrary");

                // One bounds element is written per bounding box. Y maps to latitude and X to
                // longitude, so MinY becomes minlat and MaxX becomes maxlon.
                foreach (OsmBoundingBox box in osmData.BoundingBoxes)
                {
                    writer.WriteStartElement("bounds");
                    writer.WriteAttributeString("minlat", FormatCoordinate(box.Bounds.MinY));
                    writer.WriteAttributeString("minlon", FormatCoordinate(box.Bounds.MinX));
                    writer.WriteAttributeString("maxlat", FormatCoordinate(box.Bounds.MaxY));
                    writer.WriteAttributeString("maxlon", FormatCoordinate(box.Bounds.MaxX));
                    // The origin attribute is written only when the box has one.
                    if (box.Origin != null)
                    {
                        writer.WriteAttributeString("origin", box.Origin);
                    }

                    writer.WriteEndElement();
                }

                // Only pairs whose first item is exactly "note" (case-sensitive) become note
                // elements, and all other pairs are skipped. The second item becomes the element
                // text, escaped by the writer.
                foreach (Tuple<string, string> note in osmData.Notes)
                {
                    if (note.Item1 == "note")
                    {
                        writer.WriteElementString("note", note.Item2);
                    }
                }

                foreach (OsmNode node in osmData.Nodes)
                {
                    writer.WriteStartElement("node");
                    WriteId(writer, node);
                    writer.WriteAttributeString("lat", FormatCoordinate(node.Y));
                    writer.WriteAttributeString("lon", FormatCoordinate(node.X));
                    // Metadata goes before the tag children because XmlWriter rejects an attribute
                    // once element content has started.
                    WriteExtendedData(writer, node);
                    WriteTags(writer, node);
                    writer.WriteEndElement();
                }

                foreach (OsmWay way in osmData.Ways)
                {
                    writer.WriteStartElement("way");
                    WriteId(writer, way);
                    // Metadata must come before the nd and tag children for the same reason as for
                    // nodes: every attribute has to precede child content.
                    WriteExtendedData(writer, way);
                    // One nd child is written per node id, in the way's own order. A repeated id,
                    // such as the first node repeated at the end, is written again each time.
                    foreach (long nodeId in way.Nodes)
                    {
                        writer.WriteStartElement("nd");
                        writer.WriteAttributeString("ref", nodeId.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }

                    WriteTags(writer, way);
                    writer.WriteEndElement();
                }

                foreach (OsmRelation relation in osmData.Relations)
                {
                    writer.WriteStartElement("relation");
                    WriteId(writer, relation);
                    WriteExtendedData(writer, relation);
                    foreach (OsmRelationMember member in relation.EnumerateMembers())
                    {
                        writer.WriteStartElement("member");
                        writer.WriteAttributeString("type", InMemoryOsmDatabase.FormatOsmReferenceType(member.MemberReference.ReferenceType));
                        writer.WriteAttributeString("ref", member.MemberReference.ReferenceId.ToString(CultureInfo.InvariantCulture));
                        // A null role is written as an empty string, so every member element
                        // carries a role attribute.
                        writer.WriteAttributeString("role", member.Role ?? string.Empty);
                        writer.WriteEndElement();
                    }

                    WriteTags(writer, relation);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        private static void WriteId(XmlWriter writer, OsmObjectBase osmObject)
        {
            writer.WriteAttributeString("id", osmObject.ObjectId.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds metadata attributes only when the object has extended data. In that case version
        /// and visible are always written. The timestamp is skipped when null, changeset and uid
        /// when zero, user when null, and action when the formatter returns null.
        /// </summary>
        private static void WriteExtendedData(XmlWriter writer, OsmObjectBase osmObject)
        {
            OsmObjectExtendedData extendedData = osmObject.ExtendedData;
            if (extendedData == null)
            {
                return;
            }

            writer.WriteAttributeString("version", extendedData.Version.ToString(CultureInfo.InvariantCulture));
            if (extendedData.Timestamp.HasValue)
            {
                // The time is converted to UTC and printed with a literal Z. ToUniversalTime
                // treats a DateTime of unspecified kind as local time.
                writer.WriteAttributeString("timestamp", extendedData.Timestamp.Value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
            }

            if (extendedData.ChangesetId != 0)
            {
                writer.WriteAttributeString("changeset", extendedData.ChangesetId.ToString(CultureInfo.InvariantCulture));
            }

            if (extendedData.UserId != 0)
            {
                writer.WriteAttributeString("uid", extendedData.UserId.ToString(CultureInfo.InvariantCulture));
            }

            if (extendedData.UserName != null)
            {
                writer.WriteAttributeString("user", extendedData.UserName);
            }

            writer.WriteAttributeString("visible", extendedData.Visible ? "true" : "false");
            string action = InMemoryOsmDatabase.FormatJosmObjectAction(extendedData.Action);
            if (action != null)
            {
                writer.WriteAttributeString("action", action);
            }
        }

        /// <summary>
        /// An object without a tag collection gets no tag children. A null tag value is written as
        /// an empty v attribute, and the key is written as it is.
        /// </summary>
        private static void WriteTags(XmlWriter writer, OsmObjectBase osmObject)
        {
            if (osmObject.Tags == null)
            {
                return;
            }

            foreach (OsmTag tag in osmObject.Tags)
            {
                writer.WriteStartElement("tag");
                writer.WriteAttributeString("k", tag.Key);
                writer.WriteAttributeString("v", tag.Value ?? string.Empty);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The round-trip format "R" prints text that parses back to the same double. For example,
        /// 46.05 stays "46.05" and 7.0 becomes "7", always with a dot as the decimal separator.
        /// </summary>
        private static string FormatCoordinate(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
