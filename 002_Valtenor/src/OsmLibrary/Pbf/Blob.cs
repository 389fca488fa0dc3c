using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    /// <summary>
    /// One data block of the file. It holds either raw bytes or zlib-compressed bytes.
    /// </summary>
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    class Blob
    {
        // not serialized, but used to carry data about the blob
        [ProtoIgnore]
        public BlockHeader Header { get; set; }

        [ProtoMember(1, Name = "raw", IsRequired = false)]
        public byte[] Raw { get; set; }

        // F.13. ORIGINAL SIZE OF UNCOMPRESSED DATA (OPTIONAL)
        // The data in this blob in uncompressed form will occupy
        // this many bytes. The exact data needs to be sent only if
        // it is compressed - if sent, the size must match the
        // uncompressed data size, or the blob is invalid.
        [ProtoMember(2, Name = "raw_size", IsRequired = false)]
        public int? RawSize { get; set; }

        [ProtoMember(3, Name = "zlib_data", IsRequired = false)]
        public byte[] ZLibData { get; set; }
    }
}
