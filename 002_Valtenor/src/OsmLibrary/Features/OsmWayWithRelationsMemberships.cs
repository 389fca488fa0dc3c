namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A copy of a way that also knows the relations it is a member of (and its roles in them), so
    /// that both its own tags and the relations' tags can be used.
    /// </summary>
    [Serializable]
    public class OsmWayWithRelationsMemberships : OsmWay, IMultiTaggedObject
    {
        private readonly List<KeyValuePair<string, OsmRelation>> relationMemberships = new List<KeyValuePair<string, OsmRelation>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmWayWithRelationsMemberships"/> class.
        /// </summary>
        /// <param name="way">The way; its nodes, tags and metadata are copied.</param>
        public OsmWayWithRelationsMemberships(OsmWay way)
            : base(CheckWay(way).ObjectId, way.Nodes)
        {
            this.Tags = way.Tags;
            this.ExtendedData = way.ExtendedData;
        }

        /// <summary>
        /// Gets the memberships: role and relation.
        /// </summary>
        public IList<KeyValuePair<string, OsmRelation>> RelationMemberships
        {
            get { return this.relationMemberships; }
        }

        /// <summary>
        /// Records that the way is a member of the relation with the role.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="relation">The relation.</param>
        public void AddRelationMembership(string role, OsmRelation relation)
        {
            if (relation == null)
            {
                throw new ArgumentNullException("relation");
            }

            this.relationMemberships.Add(new KeyValuePair<string, OsmRelation>(role, relation));
        }

        /// <inheritdoc />
        public IList<ITaggedObject> ListOccurrences()
        {
            var occurrences = new List<ITaggedObject> { this };
            foreach (KeyValuePair<string, OsmRelation> membership in this.relationMemberships)
            {
                occurrences.Add(membership.Value);
            }

            return occurrences;
        }

        private static OsmWay CheckWay(OsmWay way)
        {
            if (way == null)
            {
                throw new ArgumentNullException("way");
            }

            return way;
        }
    }
}
