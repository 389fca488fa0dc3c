namespace Valtenor.OsmLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// An OSM relation: an ordered list of members.
    /// </summary>
    [Serializable]
    public class OsmRelation : OsmObjectBase
    {
        private readonly List<OsmRelationMember> members = new List<OsmRelationMember>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmRelation"/> class.
        /// </summary>
        /// <param name="objectId">The OSM ID.</param>
        public OsmRelation(long objectId)
            : base(objectId)
        {
        }

        /// <summary>
        /// Gets the number of members.
        /// </summary>
        public int MembersCount
        {
            get { return this.members.Count; }
        }

        /// <summary>
        /// Adds a member at the end of the relation.
        /// </summary>
        /// <param name="member">The member.</param>
        public void AddMember(OsmRelationMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            this.members.Add(member);
        }

        /// <summary>
        /// Enumerates the members in relation order.
        /// </summary>
        /// <returns>The members.</returns>
        public IEnumerable<OsmRelationMember> EnumerateMembers()
        {
            return this.members;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "relation {0} ({1} members)", this.ObjectId, this.members.Count);
        }
    }
}
