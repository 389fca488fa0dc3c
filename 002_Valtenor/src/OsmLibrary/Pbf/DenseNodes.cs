/*
 * Protocol buffer contract for a dense node block: IDs, latitudes and longitudes are parallel
 * packed lists of ZigZag-encoded integers, one entry per node at the same index, with optional
 * metadata in DenseInfo and all tags packed into the single KeysVals list.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    class DenseNodes
    {
        /// <summary>
        /// Lists start empty so absent fields read as empty; DenseInfo has no initializer and stays
        /// null when field 5 is missing.
        /// </summary>
        private IList<long> id = new List<long>();

        // all delta coded
        [ProtoMember(1, IsRequired = true, Name = "id", DataFormat = DataFormat.ZigZag, Options = MemberSerializationOptions.Packed)]
        public IList<long> Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [ProtoMember(5, IsRequired = false, Name = "denseinfo")]
        public DenseInfo DenseInfo { get; set; }

        private IList<long> lat = new List<long>();

        // self-encoding
        [ProtoMember(8, IsRequired = true, Name = "lat", DataFormat = DataFormat.ZigZag, Options = MemberSerializationOptions.Packed)]
        public IList<long> Lat
        {
            get { return this.lat; }
            set { this.lat = value; }
        }

        private IList<long> lon = new List<long>();

        // self-encoding
        [ProtoMember(9, IsRequired = true, Name = "lon", DataFormat = DataFormat.ZigZag, Options = MemberSerializationOptions.Packed)]
        public IList<long> Lon
        {
            get { return this.lon; }
            set { this.lon = value; }
        }

        private IList<int> keysVals = new List<int>();

        // Special packing of keys and values into one array. May be empty if all nodes in this block are tagless.
        [ProtoMember(10, IsRequired = false, Name = "keys_vals", DataFormat = DataFormat.Default, Options = MemberSerializationOptions.Packed)]
        public IList<int> KeysVals
        {
            get { return this.keysVals; }
            set { this.keysVals = value; }
        }
    }
}
