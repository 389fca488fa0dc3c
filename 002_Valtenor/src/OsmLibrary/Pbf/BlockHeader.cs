/*
 * Maps a protocol buffer message with a required type string, optional opaque index bytes and a
 * required integer data size; Blob carries one in its unserialized Header property.
 */
using System;
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class BlockHeader
    {
        [ProtoMember(1, Name = "type", IsRequired = true)]
        public string Type { get; set; }

        [ProtoMember(2, Name = "indexdata", IsRequired = false)]
        public byte[] IndexData { get; set; }

        [ProtoMember(3, Name = "datasize", IsRequired = true)]
        public int DataSize { get; set; }
    }
}
