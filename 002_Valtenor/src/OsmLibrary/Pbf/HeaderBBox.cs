/*
 * Protobuf-net contract for the header's bounding box, holding four edges in nanodegrees and
 * ZigZag-encoded so that negative coordinates stay short; FasterOsmPbfReader scales each edge by
 * 1e-9 into degrees.
 */
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    /// <summary>
    /// The bounding box of the file, in nanodegrees.
    /// </summary>
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class HeaderBBox
    {
        /// <summary>
        /// Tags 1 to 4 are left, right, top and bottom, but the reader passes them to Bounds2 in
        /// the order left, bottom, right, top.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "left", DataFormat = DataFormat.ZigZag)]
        public long Left { get; set; }

        [ProtoMember(2, IsRequired = true, Name = "right", DataFormat = DataFormat.ZigZag)]
        public long Right { get; set; }

        [ProtoMember(3, IsRequired = true, Name = "top", DataFormat = DataFormat.ZigZag)]
        public long Top { get; set; }

        [ProtoMember(4, IsRequired = true, Name = "bottom", DataFormat = DataFormat.ZigZag)]
        public long Bottom { get; set; }
    }
}
