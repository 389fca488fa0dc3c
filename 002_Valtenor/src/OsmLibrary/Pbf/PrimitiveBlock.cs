using System.Collections.Generic;
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    /// <summary>
    /// The content of an "OSMData" blob: a string table and groups of elements. Coordinates are
    /// stored as offset + granularity * value, in nanodegrees.
    /// </summary>
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class PrimitiveBlock
    {
        private IList<PrimitiveGroup> primitiveGroups = new List<PrimitiveGroup>();
        private int granularity = 100;
        private int dateGranularity = 1000;

        [ProtoMember(1, IsRequired = true, Name = "stringtable")]
        public StringTable StringTable { get; set; }

        [ProtoMember(2, Name = "primitivegroup")]
        public IList<PrimitiveGroup> PrimitiveGroups
        {
            get { return this.primitiveGroups; }
            set { this.primitiveGroups = value; }
        }

        // nanodegrees per coordinate unit
        [ProtoMember(17, IsRequired = false, Name = "granularity")]
        public int Granularity
        {
            get { return this.granularity; }
            set { this.granularity = value; }
        }

        // milliseconds per timestamp unit
        [ProtoMember(18, IsRequired = false, Name = "date_granularity")]
        public int DateGranularity
        {
            get { return this.dateGranularity; }
            set { this.dateGranularity = value; }
        }

        [ProtoMember(19, IsRequired = false, Name = "lat_offset")]
        public long LatOffset { get; set; }

        [ProtoMember(20, IsRequired = false, Name = "lon_offset")]
        public long LonOffset { get; set; }
    }
}
