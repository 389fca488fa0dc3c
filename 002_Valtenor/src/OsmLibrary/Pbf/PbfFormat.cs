/*
 * Declares protobuf-net contracts for the blocks of an OSM PBF file, so the serializer can map
 * encoded messages onto these classes by field number. A PrimitiveGroup holds lists of nodes,
 * ways, relations and changesets, plus optional dense nodes. Each element carries parallel Keys
 * and Vals lists whose entries index a StringTable, and the StringTable turns the stored UTF-8
 * bytes back into strings.
 */
namespace Valtenor.OsmLibrary.Pbf
{
    using ProtoBuf;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class PbfNode
    {
        /// <summary>
        /// IsRequired makes the serializer write the id even when it is zero.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "id")]
        public long Id { get; set; }

        /// <summary>
        /// Keys and Vals have no initializer, so they stay null unless set. The tag at position i
        /// is Keys[i] paired with Vals[i], and both are looked up in the StringTable.
        /// </summary>
        [ProtoMember(2, Options = MemberSerializationOptions.Packed, Name = "keys")]
        public IList<uint> Keys { get; set; }

        [ProtoMember(3, Options = MemberSerializationOptions.Packed, Name = "vals")]
        public IList<uint> Vals { get; set; }

        [ProtoMember(4, IsRequired = false, Name = "info")]
        public Info Info { get; set; }

        /// <summary>
        /// ZigZag encoding keeps negative coordinates as short varints: -1 becomes 1 and 1 becomes
        /// 2.
        /// </summary>
        [ProtoMember(8, IsRequired = true, Name = "lat", DataFormat = DataFormat.ZigZag)]
        public long Lat { get; set; }

        [ProtoMember(9, IsRequired = true, Name = "lon", DataFormat = DataFormat.ZigZag)]
        public long Lon { get; set; }        
    }

    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class PbfRelation
    {
        /// <summary>
        /// The member lists start empty, so a relation read without members exposes empty lists
        /// rather than null. RolesSid, MemIds and Types are parallel lists with one entry per
        /// member.
        /// </summary>
        private IList<int> rolesSid = new List<int>();
        private IList<long> memIds = new List<long>();
        private IList<PbfRelationMemberType> types = new List<PbfRelationMemberType>();
        
        [ProtoMember(1, IsRequired = true, Name = "id")]
        public long Id { get; set; }
                
        [ProtoMember(2, Options = MemberSerializationOptions.Packed, Name = "keys")]
        public IList<uint> Keys { get; set; }

        [ProtoMember(3, Options = MemberSerializationOptions.Packed, Name = "vals")]
        public IList<uint> Vals { get; set; }

        [ProtoMember(4, IsRequired = false, Name = "info")]
        public Info Info { get; set; }

        [ProtoMember(8, Options = MemberSerializationOptions.Packed, Name="roles_sid")]
        public IList<int> RolesSid
        {
            get { return rolesSid; }
            set { rolesSid = value; }
        }
        
        /// <summary>
        /// In the PBF format member ids are delta-coded, so these values must be summed in order to
        /// recover the real ids.
        /// </summary>
        [ProtoMember(9, Options = MemberSerializationOptions.Packed, Name="memids", DataFormat=DataFormat.ZigZag)]
        public IList<long> MemIds
        {
            get { return memIds; }
            set { memIds = value; }
        }

        [ProtoMember(10, Options = MemberSerializationOptions.Packed, Name = "memids")]
        public IList<PbfRelationMemberType> Types
        {
            get { return types; }
            set { types = value; }
        }        
    }

    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class PbfWay
    {
        /// <summary>
        /// Refs starts empty for the same reason as the relation lists. Its ZigZag values are
        /// delta-coded node ids, so [100, 5, -2] means nodes 100, 105 and 103.
        /// </summary>
        private IList<long> refs = new List<long>();
        
        [ProtoMember(1, IsRequired = true, Name = "id")]
        public long Id { get; set; }

        [ProtoMember(2, Options = MemberSerializationOptions.Packed, Name = "keys")]
        public IList<uint> Keys { get; set; }

        [ProtoMember(3, Options = MemberSerializationOptions.Packed, Name = "vals")]
        public IList<uint> Vals { get; set; }

        [ProtoMember(4, IsRequired = false, Name = "info")]
        public Info Info { get; set; }

        [ProtoMember(8, Options = MemberSerializationOptions.Packed, Name = "vals", DataFormat = DataFormat.ZigZag)]
        public IList<long> Refs 
        {
            get { return refs; }
            set { refs = value; }
        }             
    }

    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class PrimitiveGroup
    {
        /// <summary>
        /// All four lists start empty so callers can iterate them without null checks. DenseNodes
        /// has no initializer and is null when the group carries none.
        /// </summary>
        private IList<PbfNode> nodes = new List<PbfNode>();
        private IList<PbfWay> ways = new List<PbfWay>();
        private IList<PbfRelation> relation = new List<PbfRelation>();
        private IList<ChangeSet> changeSets = new List<ChangeSet>();

        [ProtoMember(1, Name = "nodes")]
        public IList<PbfNode> Nodes 
        {
            get { return nodes; }
            set { nodes = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = "dense")]
        public DenseNodes DenseNodes { get; set; }
        
        [ProtoMember(3, Name = "ways")]
        public IList<PbfWay> Ways 
        {
            get { return ways; }
            set { ways = value;}
        }

        [ProtoMember(4, Name = "relations")]
        public IList<PbfRelation> Relation 
        {
            get { return relation; }
            set { relation = value; }
        }

        [ProtoMember(5, Name = "changesets")]
        public IList<ChangeSet> ChangeSets
        {
            get { return changeSets; }
            set { changeSets = value; }
        }        
    }

    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class StringTable
    {
        /// <summary>
        /// Each entry is raw UTF-8 bytes, and the indexers decode them on every access rather than
        /// caching strings.
        /// </summary>
        private IList<byte[]> s = new List<byte[]>();

        [ProtoMember(1, Name = "s")]
        public IList<byte[]> S 
        {
            get { return s; }
            set { s = value; }
        }

        /// <summary>
        /// This indexer takes uint because Keys and Vals are uint. In the default unchecked context
        /// the cast turns an index above int.MaxValue negative, and the list then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string this[uint index]
        {
            get
            {
                return System.Text.Encoding.UTF8.GetString(s[(int)index]);
            }
        }

        public string this[int index]
        {
            get 
            {
                // Only the upper bound is tested here. With the default List, a negative index is
                // rejected by the list itself with the same exception type.
                if (index >= s.Count)
                {
                    throw new System.ArgumentOutOfRangeException("index");
                }
                return System.Text.Encoding.UTF8.GetString(s[index]);
            }
        }
    }
}
