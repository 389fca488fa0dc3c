/*
 * Protocol buffer contract for per-node metadata in a dense node block, held as parallel lists
 * meant to be read index by index alongside the node lists in DenseNodes. Every field is a packed
 * repeated field, and the signed ones use ZigZag encoding so that small negative values stay short
 * on the wire.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    class DenseInfo
    {
        /// <summary>
        /// Each list starts empty, so a field absent from the input leaves an empty list rather
        /// than null.
        /// </summary>
        private IList<int> version = new List<int>();

        // 0 for missing
        [ProtoMember(1, IsRequired = false, Name = "version", DataFormat = DataFormat.Default, Options = MemberSerializationOptions.Packed)]
        public IList<int> Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        private IList<long> timestamp = new List<long>();

        // self-encoding
        [ProtoMember(2, IsRequired = false, Name = "timestamp", DataFormat = DataFormat.ZigZag, Options = MemberSerializationOptions.Packed)]
        public IList<long> Timestamp
        {
            get { return this.timestamp; }
            set { this.timestamp = value; }
        }

        private IList<long> changeSet = new List<long>();

        // self-encoding
        [ProtoMember(3, IsRequired = false, Name = "changeset", DataFormat = DataFormat.ZigZag, Options = MemberSerializationOptions.Packed)]
        public IList<long> ChangeSet
        {
            get { return this.changeSet; }
            set { this.changeSet = value; }
        }

        private IList<int> userId = new List<int>();

        // self-encoding
        [ProtoMember(4, IsRequired = false, Name = "uid", DataFormat = DataFormat.ZigZag, Options = MemberSerializationOptions.Packed)]
        public IList<int> UserId
        {
            get { return this.userId; }
            set { this.userId = value; }
        }

        private IList<int> userSid = new List<int>();

        // self-encoding
        [ProtoMember(5, IsRequired = false, Name = "user_sid", DataFormat = DataFormat.ZigZag, Options = MemberSerializationOptions.Packed)]
        public IList<int> UserSid
        {
            get { return this.userSid; }
            set { this.userSid = value; }
        }
    }
}
