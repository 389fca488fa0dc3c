namespace Valtenor.OsmLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// An OSM way: an ordered list of node IDs.
    /// </summary>
    [Serializable]
    public class OsmWay : OsmObjectBase
    {
        private readonly List<long> nodes;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmWay"/> class without nodes.
        /// </summary>
        /// <param name="objectId">The OSM ID.</param>
        public OsmWay(long objectId)
            : base(objectId)
        {
            this.nodes = new List<long>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmWay"/> class.
        /// </summary>
        /// <param name="objectId">The OSM ID.</param>
        /// <param name="nodes">The node IDs.</param>
        public OsmWay(long objectId, IEnumerable<long> nodes)
            : base(objectId)
        {
            this.nodes = new List<long>(nodes);
        }

        /// <summary>
        /// Gets the node IDs in way order.
        /// </summary>
        public IList<long> Nodes
        {
            get { return this.nodes; }
        }

        /// <summary>
        /// Gets the number of nodes.
        /// </summary>
        public int NodesCount
        {
            get { return this.nodes.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the way is closed: at least three nodes and the last
        /// node is the first one.
        /// </summary>
        public bool IsClosed
        {
            get { return this.nodes.Count > 2 && this.nodes[0] == this.nodes[this.nodes.Count - 1]; }
        }

        /// <summary>
        /// Adds a node ID at the end of the way.
        /// </summary>
        /// <param name="nodeId">The node ID.</param>
        public void AddNode(long nodeId)
        {
            this.nodes.Add(nodeId);
        }

        /// <summary>
        /// Determines whether the way references the node.
        /// </summary>
        /// <param name="nodeId">The node ID.</param>
        /// <param name="excludeEndNodes">If <c>true</c>, the first and the last node are not looked at.</param>
        /// <returns><c>true</c> if the way contains the node.</returns>
        public bool ContainsNode(long nodeId, bool excludeEndNodes)
        {
            int start = excludeEndNodes ? 1 : 0;
            int end = excludeEndNodes ? this.nodes.Count - 1 : this.nodes.Count;
            for (int i = start; i < end; i++)
            {
                if (this.nodes[i] == nodeId)
                {
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "way {0} ({1} nodes)", this.ObjectId, this.nodes.Count);
        }
    }
}
