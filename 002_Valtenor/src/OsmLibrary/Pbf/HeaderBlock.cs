/*
 * Protobuf-net contract for the OSMHeader blob, which FasterOsmPbfReader reads to check the
 * required features and to build an optional bounding box.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    /// <summary>
    /// The content of the "OSMHeader" blob: bounding box and the features a reader must support.
    /// </summary>
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class HeaderBlock
    {
        /// <summary>
        /// The lists start empty, so for a header without features the reader's required-feature
        /// loop finds nothing to check rather than a null list.
        /// </summary>
        private IList<string> requiredFeatures = new List<string>();
        private IList<string> optionalFeatures = new List<string>();

        /// <summary>
        /// Optional; when it is null, the reader adds no bounding box.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = "bbox")]
        public HeaderBBox BBox { get; set; }

        [ProtoMember(4, Name = "required_features")]
        public IList<string> RequiredFeatures
        {
            get { return this.requiredFeatures; }
            set { this.requiredFeatures = value; }
        }

        [ProtoMember(5, Name = "optional_features")]
        public IList<string> OptionalFeatures
        {
            get { return this.optionalFeatures; }
            set { this.optionalFeatures = value; }
        }

        /// <summary>
        /// Used as the bounding box label only when Source is null.
        /// </summary>
        [ProtoMember(16, IsRequired = false, Name = "writingprogram")]
        public string WritingProgram { get; set; }

        [ProtoMember(17, IsRequired = false, Name = "source")]
        public string Source { get; set; }
    }
}
