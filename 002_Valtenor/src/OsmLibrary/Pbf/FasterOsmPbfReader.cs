/*
 * Decodes an OSM PBF stream block by block and passes nodes, ways, relations and bounding boxes to
 * a bulk insert session. ReadIntoSession loops over the blocks: ReadBlockHeader reads the
 * length-prefixed header, ReadBlob reads the blob whose size that header gives, and UnpackBlob
 * returns the raw or zlib-inflated bytes. Those bytes are then deserialized with protobuf-net
 * according to the block type. Header blocks are checked against the supported feature list and
 * may add a bounding box, while data blocks are expanded from their delta-coded,
 * string-table-indexed form into OSM objects. Reader settings decide which element kinds are read,
 * whether created_by tags are dropped and whether version, timestamp and user metadata are
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using log4net;
using ProtoBuf;
using Valtenor.Geometry;

namespace Valtenor.OsmLibrary.Pbf
{
    /// <summary>
    /// Reads OSM PBF files: a sequence of (4-byte big-endian header length, BlockHeader, Blob); the
    /// first blob is an "OSMHeader", the others are "OSMData" primitive blocks, raw or
    /// zlib-compressed.
    /// </summary>
    public class FasterOsmPbfReader : OsmReaderBase
    {
        /// <summary>
        /// Used only to log skipped blob types at debug level.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(FasterOsmPbfReader));

        /// <summary>
        /// The largest block header and blob the format allows.
        /// </summary>
        private const int MaxBlockHeaderSize = 64 * 1024;
        /// <summary>
        /// Lengths are checked before any buffer is allocated: ReadBlockHeader checks the header
        /// length against MaxBlockHeaderSize (65,536 bytes), and ReadBlob checks the blob size
        /// against this limit (33,554,432 bytes). A corrupt length therefore throws instead of
        /// allocating a huge buffer.
        /// </summary>
        private const int MaxBlobSize = 32 * 1024 * 1024;

        /// <summary>
        /// Timestamps are counts of DateGranularity milliseconds since this UTC instant.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The features of the format this reader understands.
        /// </summary>
        private static readonly string[] supportedFeatures = new[] { "OsmSchema-V0.6", "DenseNodes", "HistoricalInformation" };

        /// <summary>
        /// Initializes a new instance of the <see cref="FasterOsmPbfReader"/> class with default settings.
        /// </summary>
        public FasterOsmPbfReader()
            : base("PBF")
        {
        }

        /// <inheritdoc />
        protected override void ReadIntoSession(Stream stream, IOsmDataBulkInsertSession session, OsmReaderSettings readerSettings)
        {
            BlockHeader blockHeader;
            // A null header means the stream ended exactly at a block boundary, which ends the
            // loop normally; a stream that ends anywhere else throws from the read helpers.
            while ((blockHeader = ReadBlockHeader(stream)) != null)
            {
                // Runs once per block, before its blob is read.
                this.CheckAbortAndReportProgress(stream, true);

                Blob blob = ReadBlob(stream, blockHeader);
                // The blob is unpacked before its type is checked, so a blob of an unknown type is
                // still read and decompressed before it is skipped.
                byte[] blobData = UnpackBlob(blob);
                switch (blockHeader.Type)
                {
                    case "OSMHeader":
                        ProcessHeaderBlock(Deserialize<HeaderBlock>(blobData), session);
                        break;
                    case "OSMData":
                        ProcessPrimitiveBlock(Deserialize<PrimitiveBlock>(blobData), session, readerSettings);
                        break;
                    default:
                        // unknown blob types are skipped, as the format asks
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Skipping blob of type '{0}'", blockHeader.Type);
                        }

                        break;
                }
            }
        }

        private static BlockHeader ReadBlockHeader(Stream stream)
        {
            byte[] lengthBytes = new byte[4];
            int read = ReadFully(stream, lengthBytes, 4);
            // Reading zero bytes at this point is the normal end of the file.
            if (read == 0)
            {
                return null;
            }

            if (read < 4)
            {
                throw new InvalidDataException("The OSM PBF file ends inside a block header length.");
            }

            // The length is decoded big-endian, so bytes 00 00 01 0A give 266. A first byte of
            // 0x80 or more makes the int negative, which the next check rejects.
            int headerLength = (lengthBytes[0] << 24) | (lengthBytes[1] << 16) | (lengthBytes[2] << 8) | lengthBytes[3];
            if (headerLength <= 0 || headerLength > MaxBlockHeaderSize)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Invalid OSM PBF block header length {0}.", headerLength));
            }

            return Deserialize<BlockHeader>(ReadBytes(stream, headerLength));
        }

        private static Blob ReadBlob(Stream stream, BlockHeader blockHeader)
        {
            // DataSize is the only length given for the blob, and the same value is used to read
            // its bytes, which leaves the stream positioned at the next length prefix.
            if (blockHeader.DataSize < 0 || blockHeader.DataSize > MaxBlobSize)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Invalid OSM PBF blob size {0}.", blockHeader.DataSize));
            }

            Blob blob = Deserialize<Blob>(ReadBytes(stream, blockHeader.DataSize));
            // Kept so that UnpackBlob can name the block type in its error message.
            blob.Header = blockHeader;
            return blob;
        }

        private static byte[] UnpackBlob(Blob blob)
        {
            // A raw blob is returned as stored; only zlib data is inflated, and any other encoding
            // throws.
            if (blob.Raw != null)
            {
                return blob.Raw;
            }

            if (blob.ZLibData == null)
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "The OSM PBF blob of type '{0}' uses an unsupported compression.", blob.Header.Type));
            }

            // zlib data = 2-byte header + deflate stream + 4-byte Adler-32 checksum
            using (MemoryStream compressed = new MemoryStream(blob.ZLibData, 2, blob.ZLibData.Length - 2))
            using (DeflateStream inflater = new DeflateStream(compressed, CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream(blob.RawSize ?? blob.ZLibData.Length * 4))
            {
                // The first two bytes (the zlib header) were skipped above because DeflateStream
                // reads a bare deflate stream. The output buffer starts at RawSize, or at four
                // times the compressed size when RawSize is absent, and grows as needed.
                inflater.CopyTo(result);
                // When RawSize is given, the inflated length must match it exactly; when it is
                // absent, no length check is made.
                if (blob.RawSize.HasValue && result.Length != blob.RawSize.Value)
                {
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The OSM PBF blob inflates to {0} bytes instead of {1}.", result.Length, blob.RawSize.Value));
                }

                return result.ToArray();
            }
        }

        private static void ProcessHeaderBlock(HeaderBlock headerBlock, IOsmDataBulkInsertSession session)
        {
            // Every required feature must appear in supportedFeatures, and a single unknown name
            // aborts the whole read. Optional features are not examined.
            foreach (string requiredFeature in headerBlock.RequiredFeatures)
            {
                if (Array.IndexOf(supportedFeatures, requiredFeature) < 0)
                {
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "The OSM PBF file needs the unsupported feature '{0}'.", requiredFeature));
                }
            }

            if (headerBlock.BBox != null)
            {
                // The header box is in plain nanodegrees, with no granularity or offset applied,
                // so a Left of -180000000000 gives -180.
                const double NanoDegree = 1e-9;
                Bounds2 bounds = new Bounds2(
                    headerBlock.BBox.Left * NanoDegree,
                    headerBlock.BBox.Bottom * NanoDegree,
                    headerBlock.BBox.Right * NanoDegree,
                    headerBlock.BBox.Top * NanoDegree);
                // The box is labelled with Source, or with WritingProgram when Source is null.
                session.AddBoundingBox(new OsmBoundingBox(bounds, headerBlock.Source ?? headerBlock.WritingProgram));
            }
        }

        private static void ProcessPrimitiveBlock(PrimitiveBlock block, IOsmDataBulkInsertSession session, OsmReaderSettings readerSettings)
        {
            // A block without a string table gets an empty one, so the lookups below run against
            // an object rather than null.
            StringTable strings = block.StringTable ?? new StringTable();
            // Within each group, elements reach the session in this order: plain nodes, dense
            // nodes, ways, relations.
            foreach (PrimitiveGroup group in block.PrimitiveGroups)
            {
                if (!readerSettings.SkipNodes)
                {
                    foreach (PbfNode pbfNode in group.Nodes)
                    {
                        // Plain nodes store absolute coordinate values, unlike dense nodes and way
                        // refs, which are delta-coded.
                        OsmNode node = new OsmNode(pbfNode.Id, ToLongitude(block, pbfNode.Lon), ToLatitude(block, pbfNode.Lat));
                        node.Tags = ReadTags(pbfNode.Keys, pbfNode.Vals, strings, readerSettings);
                        ReadInfo(node, pbfNode.Info, block, strings, readerSettings);
                        session.AddNode(node);
                    }

                    if (group.DenseNodes != null)
                    {
                        ProcessDenseNodes(group.DenseNodes, block, strings, session, readerSettings);
                    }
                }

                if (!readerSettings.SkipWays)
                {
                    foreach (PbfWay pbfWay in group.Ways)
                    {
                        OsmWay way = new OsmWay(pbfWay.Id);
                        // Way refs are deltas from the previous ref, starting at 0, so refs 5, 2,
                        // -1 give node IDs 5, 7, 6.
                        long nodeId = 0;
                        foreach (long delta in pbfWay.Refs)
                        {
                            nodeId += delta;
                            way.AddNode(nodeId);
                        }

                        way.Tags = ReadTags(pbfWay.Keys, pbfWay.Vals, strings, readerSettings);
                        ReadInfo(way, pbfWay.Info, block, strings, readerSettings);
                        session.AddWay(way);
                    }
                }

                if (!readerSettings.SkipRelations)
                {
                    foreach (PbfRelation pbfRelation in group.Relation)
                    {
                        session.AddRelation(ReadRelation(pbfRelation, block, strings, readerSettings));
                    }
                }
            }
        }

        private static OsmRelation ReadRelation(PbfRelation pbfRelation, PrimitiveBlock block, StringTable strings, OsmReaderSettings readerSettings)
        {
            // Member IDs, types and role indexes are parallel arrays, and differing lengths would
            // pair members with the wrong data, so a mismatch throws.
            if (pbfRelation.MemIds.Count != pbfRelation.Types.Count || pbfRelation.MemIds.Count != pbfRelation.RolesSid.Count)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The members of relation {0} are inconsistent.", pbfRelation.Id));
            }

            OsmRelation relation = new OsmRelation(pbfRelation.Id);
            long memberId = 0;
            for (int i = 0; i < pbfRelation.MemIds.Count; i++)
            {
                // Member IDs are delta-coded like way refs, and role names are looked up in the
                // string table.
                memberId += pbfRelation.MemIds[i];
                relation.AddMember(new OsmRelationMember(ToReferenceType(pbfRelation.Types[i]), memberId, strings[pbfRelation.RolesSid[i]]));
            }

            relation.Tags = ReadTags(pbfRelation.Keys, pbfRelation.Vals, strings, readerSettings);
            ReadInfo(relation, pbfRelation.Info, block, strings, readerSettings);
            return relation;
        }

        private static void ProcessDenseNodes(DenseNodes denseNodes, PrimitiveBlock block, StringTable strings, IOsmDataBulkInsertSession session, OsmReaderSettings readerSettings)
        {
            // Dense nodes are stored as columns: Id, Lat and Lon must each have one entry per
            // node, and each entry is a delta from the previous node.
            int count = denseNodes.Id.Count;
            if (denseNodes.Lat.Count != count || denseNodes.Lon.Count != count)
            {
                throw new InvalidDataException("The dense nodes of an OSM PBF block are inconsistent.");
            }

            // When extended data is not wanted, DenseInfo is ignored entirely.
            DenseInfo denseInfo = readerSettings.LoadExtendedData ? denseNodes.DenseInfo : null;
            // These running sums for delta decoding carry over from node to node and start again
            // at zero on each call, that is, for each group.
            long id = 0, lat = 0, lon = 0, timestamp = 0, changeset = 0;
            int userId = 0, userSid = 0;
            int keysValsIndex = 0;
            for (int i = 0; i < count; i++)
            {
                id += denseNodes.Id[i];
                lat += denseNodes.Lat[i];
                lon += denseNodes.Lon[i];
                OsmNode node = new OsmNode(id, ToLongitude(block, lon), ToLatitude(block, lat));

                // keys_vals holds (key, value) string indexes of each node, ended by a 0
                if (denseNodes.KeysVals.Count > 0)
                {
                    // keysValsIndex walks one shared array across all nodes. For [3,4,0,0,5,6,0],
                    // the first node gets the pair (3,4) and stops at index 2, the second stops at
                    // once at index 3 with no tags, and the third gets (5,6); each stop then steps
                    // past its 0. An empty KeysVals leaves every node's tags unset.
                    List<OsmTag> tags = null;
                    while (keysValsIndex < denseNodes.KeysVals.Count && denseNodes.KeysVals[keysValsIndex] != 0)
                    {
                        // A key with no value after it means the array was cut short.
                        if (keysValsIndex + 1 >= denseNodes.KeysVals.Count)
                        {
                            throw new InvalidDataException("The dense node tags of an OSM PBF block are inconsistent.");
                        }

                        string key = strings[denseNodes.KeysVals[keysValsIndex]];
                        string value = strings[denseNodes.KeysVals[keysValsIndex + 1]];
                        // The index is advanced before the created_by check, so a skipped pair is
                        // still consumed.
                        keysValsIndex += 2;
                        if (readerSettings.IgnoreCreatedByTags && key == "created_by")
                        {
                            continue;
                        }

                        if (tags == null)
                        {
                            tags = new List<OsmTag>();
                        }

                        tags.Add(new OsmTag(key, value));
                    }

                    // skip the terminating 0
                    keysValsIndex++;
                    // Tags stay null when a node has none or all of them were dropped, which
                    // matches what ReadTags returns.
                    node.Tags = tags == null ? null : tags.ToArray();
                }

                // Metadata is attached only if Version has one entry per node. Each other column
                // is applied only when it also has full length, so a missing column leaves that
                // field unset and its running sum unchanged.
                if (denseInfo != null && denseInfo.Version.Count == count)
                {
                    OsmObjectExtendedData extendedData = new OsmObjectExtendedData();
                    extendedData.Version = denseInfo.Version[i];
                    if (denseInfo.Timestamp.Count == count)
                    {
                        timestamp += denseInfo.Timestamp[i];
                        // The timestamp is delta-coded and then scaled; with DateGranularity 1000,
                        // a running value of 60 becomes 60 seconds after the epoch.
                        extendedData.Timestamp = UnixEpoch.AddMilliseconds((double)timestamp * block.DateGranularity);
                    }

                    if (denseInfo.ChangeSet.Count == count)
                    {
                        changeset += denseInfo.ChangeSet[i];
                        extendedData.ChangesetId = changeset;
                    }

                    if (denseInfo.UserId.Count == count)
                    {
                        userId += denseInfo.UserId[i];
                        extendedData.UserId = userId;
                    }

                    if (denseInfo.UserSid.Count == count)
                    {
                        userSid += denseInfo.UserSid[i];
                        // The user name index is delta-coded too, and an empty name becomes null.
                        extendedData.UserName = NullIfEmpty(strings[userSid]);
                    }

                    node.ExtendedData = extendedData;
                }

                session.AddNode(node);
            }
        }

        private static OsmTag[] ReadTags(IList<uint> keys, IList<uint> values, StringTable strings, OsmReaderSettings readerSettings)
        {
            // Returns null, not an empty array, when there are no keys.
            if (keys == null || keys.Count == 0)
            {
                return null;
            }

            if (values == null || values.Count != keys.Count)
            {
                throw new InvalidDataException("The tag keys and values of an OSM PBF element are inconsistent.");
            }

            // Keys and values are parallel arrays of string table indexes.
            List<OsmTag> tags = new List<OsmTag>(keys.Count);
            for (int i = 0; i < keys.Count; i++)
            {
                string key = strings[keys[i]];
                if (readerSettings.IgnoreCreatedByTags && key == "created_by")
                {
                    continue;
                }

                tags.Add(new OsmTag(key, strings[values[i]]));
            }

            // Returns null when every tag was filtered out, so callers see the same result as for
            // an element with no tags.
            return tags.Count == 0 ? null : tags.ToArray();
        }

        private static void ReadInfo(OsmObjectBase osmObject, Info info, PrimitiveBlock block, StringTable strings, OsmReaderSettings readerSettings)
        {
            // Plain nodes, ways and relations carry their metadata in Info; nothing is set when it
            // is absent or when extended data is turned off.
            if (info == null || !readerSettings.LoadExtendedData)
            {
                return;
            }

            OsmObjectExtendedData extendedData = new OsmObjectExtendedData();
            extendedData.Version = info.Version;
            // A timestamp of 0 leaves Timestamp unset rather than meaning the epoch itself.
            if (info.Timestamp != 0)
            {
                extendedData.Timestamp = UnixEpoch.AddMilliseconds((double)info.Timestamp * block.DateGranularity);
            }

            extendedData.ChangesetId = info.ChangeSet;
            extendedData.UserId = info.UserId;
            // A user string index of 0 is treated as no user name.
            extendedData.UserName = info.UserSid != 0 ? NullIfEmpty(strings[info.UserSid]) : null;
            extendedData.Visible = info.Visible;
            osmObject.ExtendedData = extendedData;
        }

        private static OsmReferenceType ToReferenceType(PbfRelationMemberType memberType)
        {
            switch (memberType)
            {
                case PbfRelationMemberType.Node:
                    return OsmReferenceType.Node;
                case PbfRelationMemberType.Way:
                    return OsmReferenceType.Way;
                case PbfRelationMemberType.Relation:
                    return OsmReferenceType.Relation;
                default:
                    // Member type values outside the three known kinds throw rather than being
                    // mapped to a default.
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Unknown OSM PBF member type {0}.", memberType));
            }
        }

        private static double ToLatitude(PrimitiveBlock block, long lat)
        {
            // Degrees = 1e-9 × (offset + granularity × value); with granularity 100 and offset 0,
            // a value of 515000000 gives 51.5.
            return 1e-9 * (block.LatOffset + ((long)block.Granularity * lat));
        }

        private static double ToLongitude(PrimitiveBlock block, long lon)
        {
            // Uses the same formula as ToLatitude, with the longitude offset.
            return 1e-9 * (block.LonOffset + ((long)block.Granularity * lon));
        }

        private static string NullIfEmpty(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }

        private static T Deserialize<T>(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                // Deserializes the whole buffer as one protobuf message of type T.
                return Serializer.Deserialize<T>(stream);
            }
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            // A short read means the stream ended inside a header or a blob.
            if (ReadFully(stream, buffer, count) != count)
            {
                throw new InvalidDataException("The OSM PBF file ends unexpectedly.");
            }

            return buffer;
        }

        private static int ReadFully(Stream stream, byte[] buffer, int count)
        {
            int total = 0;
            while (total < count)
            {
                // Stream.Read may return fewer bytes than requested, so it is repeated until count
                // bytes arrive or it returns 0 at the end of the stream; the caller gets the
                // number of bytes actually read.
                int read = stream.Read(buffer, total, count - total);
                if (read == 0)
                {
                    break;
                }

                total += read;
            }

            return total;
        }
    }
}
