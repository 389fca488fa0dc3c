using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    /// <summary>
    /// The optional metadata of a node, way or relation (OSM PBF "Info" message).
    /// </summary>
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class Info
    {
        private int version = -1;
        private bool visible = true;

        [ProtoMember(1, IsRequired = false, Name = "version")]
        public int Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        // in units of the block's date granularity
        [ProtoMember(2, IsRequired = false, Name = "timestamp")]
        public long Timestamp { get; set; }

        [ProtoMember(3, IsRequired = false, Name = "changeset")]
        public long ChangeSet { get; set; }

        [ProtoMember(4, IsRequired = false, Name = "uid")]
        public int UserId { get; set; }

        // index into the block's string table
        [ProtoMember(5, IsRequired = false, Name = "user_sid")]
        public uint UserSid { get; set; }

        [ProtoMember(6, IsRequired = false, Name = "visible")]
        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }
    }
}
