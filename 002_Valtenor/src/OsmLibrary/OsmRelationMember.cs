namespace Valtenor.OsmLibrary
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A member of an OSM relation: a reference to an element and its role.
    /// </summary>
    [Serializable]
    public class OsmRelationMember
    {
        private readonly OsmObjectReference memberReference;
        private readonly string role;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmRelationMember"/> class.
        /// </summary>
        /// <param name="referenceType">The kind of the member element.</param>
        /// <param name="referenceId">The ID of the member element.</param>
        /// <param name="role">The role (may be empty).</param>
        public OsmRelationMember(OsmReferenceType referenceType, long referenceId, string role)
        {
            this.memberReference = new OsmObjectReference(referenceType, referenceId);
            this.role = role;
        }

        /// <summary>
        /// Gets the reference to the member element.
        /// </summary>
        public OsmObjectReference MemberReference
        {
            get { return this.memberReference; }
        }

        /// <summary>
        /// Gets the role.
        /// </summary>
        public string Role
        {
            get { return this.role; }
        }

        /// <summary>
        /// Determines whether the member has the role (compared ignoring case).
        /// </summary>
        /// <param name="roleToCheck">The role.</param>
        /// <returns><c>true</c> if the member has the role.</returns>
        public bool HasRole(string roleToCheck)
        {
            return string.Equals(this.role, roleToCheck, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} as '{1}'", this.memberReference, this.role);
        }
    }
}
