namespace Valtenor.OsmLibrary
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A reference to an OSM element by its kind and ID.
    /// </summary>
    [Serializable]
    public struct OsmObjectReference : IEquatable<OsmObjectReference>
    {
        private readonly OsmReferenceType referenceType;
        private readonly long referenceId;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmObjectReference"/> struct.
        /// </summary>
        /// <param name="referenceType">The kind of the referenced element.</param>
        /// <param name="referenceId">The ID of the referenced element.</param>
        public OsmObjectReference(OsmReferenceType referenceType, long referenceId)
        {
            this.referenceType = referenceType;
            this.referenceId = referenceId;
        }

        /// <summary>
        /// Gets the kind of the referenced element.
        /// </summary>
        public OsmReferenceType ReferenceType
        {
            get { return this.referenceType; }
        }

        /// <summary>
        /// Gets the ID of the referenced element.
        /// </summary>
        public long ReferenceId
        {
            get { return this.referenceId; }
        }

        public bool Equals(OsmObjectReference other)
        {
            return this.referenceType == other.referenceType && this.referenceId == other.referenceId;
        }

        public override bool Equals(object obj)
        {
            return obj is OsmObjectReference && this.Equals((OsmObjectReference)obj);
        }

        public override int GetHashCode()
        {
            return (this.referenceId.GetHashCode() * 397) ^ (int)this.referenceType;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", this.referenceType, this.referenceId);
        }
    }
}
