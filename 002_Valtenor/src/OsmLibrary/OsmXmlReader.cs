/*
 * Streams OSM XML into a bulk insert session, one element at a time. ReadIntoSession walks the
 * document with a forward-only XmlReader and hands node, way and relation elements to static
 * helpers, which parse attributes and optional metadata and then visit child elements through
 * ReadChildren. Bounds in both the "bounds" form and the older "bound" box form become bounding
 * boxes, and "note" text is stored as a note. Every ten thousand elements the base class is asked
 * to check for abortion and report progress. Missing required attributes and malformed XML both
 * surface as InvalidDataException.
 */
namespace Valtenor.OsmLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Valtenor.Geometry;

    /// <summary>
    /// Reads OSM XML files (API 0.5/0.6, JOSM files included) into an <see cref="IOsmDataStorage"/>.
    /// </summary>
    public class OsmXmlReader : OsmReaderBase
    {
        /// <summary>
        /// How many elements are read between two checks for cancellation and progress.
        /// </summary>
        private const int ElementsBetweenChecks = 10000;

        /// <summary>
        /// Passed to CheckAbortAndReportProgress; when false, reading is never aborted, though
        /// progress is still reported.
        /// </summary>
        private bool allowCancellation = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmXmlReader"/> class with default settings.
        /// </summary>
        public OsmXmlReader()
            : this(new OsmReaderSettings())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmXmlReader"/> class.
        /// </summary>
        /// <param name="settings">The reader settings.</param>
        public OsmXmlReader(OsmReaderSettings settings)
            : base("XML")
        {
            // Stored through the base property; a null here is accepted, and Read then substitutes
            // default settings.
            this.Settings = settings;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the reader checks the execution context for
        /// cancellation while reading. The default is <c>true</c>.
        /// </summary>
        public bool AllowCancellation
        {
            get { return this.allowCancellation; }
            set { this.allowCancellation = value; }
        }

        /// <inheritdoc />
        protected override void ReadIntoSession(Stream stream, IOsmDataBulkInsertSession session, OsmReaderSettings readerSettings)
        {
            // Skipping comments, whitespace and processing instructions means the loops below see
            // only elements, end tags and text; DtdProcessing.Ignore lets a file with a DOCTYPE
            // load without the DTD being processed.
            XmlReaderSettings xmlSettings = new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
                IgnoreProcessingInstructions = true,
                DtdProcessing = DtdProcessing.Ignore,
            };

            try
            {
                using (XmlReader xmlReader = XmlReader.Create(stream, xmlSettings))
                {
                    // Counts only the elements this loop sees: children of node, way and relation
                    // are consumed by ReadChildren and never reach it, so the count is roughly the
                    // number of top-level elements.
                    int elementsRead = 0;
                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        // The pre-increment makes the check fire on the 10000th, 20000th and later
                        // elements, never on the first; on a non-seekable stream only the abort
                        // check has any effect.
                        if (++elementsRead % ElementsBetweenChecks == 0)
                        {
                            this.CheckAbortAndReportProgress(stream, this.allowCancellation);
                        }

                        // Unknown names, such as the root element, fall through; the loop then
                        // continues into their children, so known elements nested inside them are
                        // still read.
                        switch (xmlReader.LocalName)
                        {
                            case "node":
                                // The node is parsed even when nodes are skipped, which also moves
                                // the reader past its children so they are not met by this loop.
                                OsmNode node = ReadNode(xmlReader, readerSettings);
                                if (!readerSettings.SkipNodes)
                                {
                                    session.AddNode(node);
                                }

                                break;
                            case "way":
                                OsmWay way = ReadWay(xmlReader, readerSettings);
                                if (!readerSettings.SkipWays)
                                {
                                    session.AddWay(way);
                                }

                                break;
                            case "relation":
                                OsmRelation relation = ReadRelation(xmlReader, readerSettings);
                                if (!readerSettings.SkipRelations)
                                {
                                    session.AddRelation(relation);
                                }

                                break;
                            case "bounds":
                                session.AddBoundingBox(ReadBounds(xmlReader));
                                break;
                            case "bound":
                                session.AddBoundingBox(ReadBound(xmlReader));
                                break;
                            case "note":
                                // ReadElementText leaves the reader on the note's end tag, so the
                                // loop resumes after the note.
                                session.AddNote("note", ReadElementText(xmlReader));
                                break;
                        }
                    }
                }
            }
            catch (XmlException ex)
            {
                // XML syntax errors are rewrapped into the same exception type used for missing
                // attributes, keeping the XmlException as inner exception.
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The OSM XML data is invalid: {0}", ex.Message), ex);
            }
        }

        private static OsmNode ReadNode(XmlReader xmlReader, OsmReaderSettings readerSettings)
        {
            long id = ParseLong(xmlReader, "id");
            double lat = ParseDouble(xmlReader, "lat");
            double lon = ParseDouble(xmlReader, "lon");
            // OsmNode takes longitude before latitude, the reverse of the order the attributes are
            // read in.
            OsmNode node = new OsmNode(id, lon, lat);
            ReadExtendedData(xmlReader, node, readerSettings);

            // Attributes are read before this point because ReadChildren moves the reader off the
            // start tag; a self-closing element has no children, and Tags is then left untouched.
            if (!xmlReader.IsEmptyElement)
            {
                List<OsmTag> tags = null;
                ReadChildren(xmlReader, child =>
                {
                    if (child.LocalName == "tag")
                    {
                        AddTag(child, ref tags, readerSettings);
                    }
                });
                // Tags stays null instead of an empty array when no tag was kept, for example a
                // node whose only tag is created_by while IgnoreCreatedByTags is set.
                node.Tags = tags == null ? null : tags.ToArray();
            }

            return node;
        }

        private static OsmWay ReadWay(XmlReader xmlReader, OsmReaderSettings readerSettings)
        {
            OsmWay way = new OsmWay(ParseLong(xmlReader, "id"));
            ReadExtendedData(xmlReader, way, readerSettings);

            if (!xmlReader.IsEmptyElement)
            {
                List<OsmTag> tags = null;
                ReadChildren(xmlReader, child =>
                {
                    if (child.LocalName == "nd")
                    {
                        // Node references are appended in document order, which gives the way its
                        // node sequence; an nd without ref throws InvalidDataException naming the
                        // line.
                        way.AddNode(ParseLong(child, "ref"));
                    }
                    else if (child.LocalName == "tag")
                    {
                        AddTag(child, ref tags, readerSettings);
                    }
                });
                way.Tags = tags == null ? null : tags.ToArray();
            }

            return way;
        }

        private static OsmRelation ReadRelation(XmlReader xmlReader, OsmReaderSettings readerSettings)
        {
            OsmRelation relation = new OsmRelation(ParseLong(xmlReader, "id"));
            ReadExtendedData(xmlReader, relation, readerSettings);

            if (!xmlReader.IsEmptyElement)
            {
                List<OsmTag> tags = null;
                ReadChildren(xmlReader, child =>
                {
                    if (child.LocalName == "member")
                    {
                        // The type text is converted by InMemoryOsmDatabase.ParseOsmReferenceType;
                        // a missing role becomes an empty string, while a missing ref throws.
                        OsmReferenceType type = InMemoryOsmDatabase.ParseOsmReferenceType(child.GetAttribute("type"));
                        relation.AddMember(new OsmRelationMember(type, ParseLong(child, "ref"), child.GetAttribute("role") ?? string.Empty));
                    }
                    else if (child.LocalName == "tag")
                    {
                        AddTag(child, ref tags, readerSettings);
                    }
                });
                relation.Tags = tags == null ? null : tags.ToArray();
            }

            return relation;
        }

        private static OsmBoundingBox ReadBounds(XmlReader xmlReader)
        {
            // Arguments go in the order minlon, minlat, maxlon, maxlat; the origin attribute may
            // be null.
            Bounds2 bounds = new Bounds2(
                ParseDouble(xmlReader, "minlon"),
                ParseDouble(xmlReader, "minlat"),
                ParseDouble(xmlReader, "maxlon"),
                ParseDouble(xmlReader, "maxlat"));
            return new OsmBoundingBox(bounds, xmlReader.GetAttribute("origin"));
        }

        /// <summary>
        /// The API 0.5 form: box="minlat,minlon,maxlat,maxlon".
        /// </summary>
        private static OsmBoundingBox ReadBound(XmlReader xmlReader)
        {
            string box = xmlReader.GetAttribute("box");
            if (box == null)
            {
                throw new InvalidDataException("The 'bound' element has no 'box' attribute.");
            }

            string[] parts = box.Split(',');
            // Exactly four comma-separated parts are required, so "1,2,3" or "1,2,3,4,5" is
            // rejected.
            if (parts.Length != 4)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Invalid 'bound' box '{0}'.", box));
            }

            // The box lists latitude first, so the parts are reordered into the minlon, minlat,
            // maxlon, maxlat order used by ReadBounds: box "10,20,11,21" gives minlon 20, minlat
            // 10, maxlon 21, maxlat 11.
            Bounds2 bounds = new Bounds2(
                double.Parse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture),
                double.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                double.Parse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture),
                double.Parse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture));
            return new OsmBoundingBox(bounds, xmlReader.GetAttribute("origin"));
        }

        private static void ReadExtendedData(XmlReader xmlReader, OsmObjectBase osmObject, OsmReaderSettings readerSettings)
        {
            if (!readerSettings.LoadExtendedData)
            {
                return;
            }

            string version = xmlReader.GetAttribute("version");
            string timestamp = xmlReader.GetAttribute("timestamp");
            string changeset = xmlReader.GetAttribute("changeset");
            string uid = xmlReader.GetAttribute("uid");
            string user = xmlReader.GetAttribute("user");
            string visible = xmlReader.GetAttribute("visible");
            string action = xmlReader.GetAttribute("action");
            // With none of these attributes present, ExtendedData is left unassigned rather than
            // set to an empty record.
            if (version == null && timestamp == null && changeset == null && uid == null && user == null && visible == null && action == null)
            {
                return;
            }

            OsmObjectExtendedData extendedData = new OsmObjectExtendedData();
            if (version != null)
            {
                extendedData.Version = int.Parse(version, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            if (timestamp != null)
            {
                // A timestamp without a zone is taken as UTC, and one with an offset is converted
                // to UTC; an offset of +02:00, for instance, moves the time two hours back.
                extendedData.Timestamp = DateTime.Parse(timestamp, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            }

            if (changeset != null)
            {
                extendedData.ChangesetId = long.Parse(changeset, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            if (uid != null)
            {
                extendedData.UserId = long.Parse(uid, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            extendedData.UserName = user;
            if (visible != null)
            {
                // XmlConvert accepts the XML Schema forms true, false, 1 and 0, and throws a
                // FormatException on anything else.
                extendedData.Visible = XmlConvert.ToBoolean(visible);
            }

            // Called even when the action attribute is absent; the mapping of the text, or of
            // null, is left to InMemoryOsmDatabase.
            extendedData.Action = InMemoryOsmDatabase.ParseJosmObjectAction(action);
            osmObject.ExtendedData = extendedData;
        }

        private static void AddTag(XmlReader xmlReader, ref List<OsmTag> tags, OsmReaderSettings readerSettings)
        {
            string key = xmlReader.GetAttribute("k");
            // A tag without k is dropped without error, whereas a missing v below becomes an empty
            // value.
            if (key == null)
            {
                return;
            }

            // The comparison is exact and case-sensitive, so "Created_By" is kept.
            if (readerSettings.IgnoreCreatedByTags && key == "created_by")
            {
                return;
            }

            // The list is created lazily through the ref parameter, so elements without kept tags
            // allocate nothing and end with null Tags.
            if (tags == null)
            {
                tags = new List<OsmTag>();
            }

            tags.Add(new OsmTag(key, xmlReader.GetAttribute("v") ?? string.Empty));
        }

        /// <summary>
        /// Calls the action for each child element of the current (non-empty) element and leaves the
        /// reader on its end tag.
        /// </summary>
        private static void ReadChildren(XmlReader xmlReader, Action<XmlReader> childAction)
        {
            // Depth of the parent start tag: its matching end tag has the same depth and direct
            // children are one deeper, so grandchildren are passed over.
            int depth = xmlReader.Depth;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Depth == depth)
                {
                    return;
                }

                // The callbacks shown only read attributes; moving the reader inside one would
                // make this loop miss nodes or the closing tag.
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Depth == depth + 1)
                {
                    childAction(xmlReader);
                }
            }
        }

        /// <summary>
        /// Reads the text of the current element and leaves the reader on its end tag (or on the
        /// element itself when it is empty).
        /// </summary>
        private static string ReadElementText(XmlReader xmlReader)
        {
            // A self-closing element has no end tag, so reading on would consume the following
            // sibling.
            if (xmlReader.IsEmptyElement)
            {
                return string.Empty;
            }

            int depth = xmlReader.Depth;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Depth == depth)
                {
                    break;
                }

                // Text and CDATA pieces are concatenated, including text inside nested elements,
                // since only the closing depth ends the loop.
                if (xmlReader.NodeType == XmlNodeType.Text || xmlReader.NodeType == XmlNodeType.CDATA)
                {
                    text.Append(xmlReader.Value);
                }
            }

            return text.ToString();
        }

        private static long ParseLong(XmlReader xmlReader, string attributeName)
        {
            // Integer style allows surrounding whitespace and a leading sign, so negative IDs
            // parse; a non-numeric value throws FormatException.
            return long.Parse(GetRequiredAttribute(xmlReader, attributeName), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static double ParseDouble(XmlReader xmlReader, string attributeName)
        {
            // Float style with the invariant culture makes "." the only decimal separator, allows
            // exponents and rejects thousands separators.
            return double.Parse(GetRequiredAttribute(xmlReader, attributeName), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static string GetRequiredAttribute(XmlReader xmlReader, string attributeName)
        {
            string value = xmlReader.GetAttribute(attributeName);
            if (value == null)
            {
                IXmlLineInfo lineInfo = xmlReader as IXmlLineInfo;
                throw new InvalidDataException(string.Format(
                    CultureInfo.InvariantCulture,
                    "The '{0}' element at line {1} has no '{2}' attribute.",
                    xmlReader.LocalName,
                    lineInfo != null ? lineInfo.LineNumber : 0,
                    attributeName));
            }

            return value;
        }
    }
}
