namespace Valtenor.OsmLibrary.Graphs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Valtenor.OsmLibrary.Utilities;

    /// <summary>
    /// A set of ways connected through their end nodes, from which merged polylines are built.
    /// </summary>
    public class OsmWaysGraph
    {
        private readonly List<OsmWay> ways = new List<OsmWay>();
        private readonly HashSet<long> wayIds = new HashSet<long>();
        private readonly bool ignoreDirection;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmWaysGraph"/> class.
        /// </summary>
        /// <param name="ways">The initial ways.</param>
        /// <param name="ignoreDirection">If <c>true</c>, ways are always merged regardless of their
        /// direction; otherwise the caller of <see cref="BuildPolylines"/> decides.</param>
        public OsmWaysGraph(IEnumerable<OsmWay> ways, bool ignoreDirection)
        {
            this.ignoreDirection = ignoreDirection;
            if (ways != null)
            {
                foreach (OsmWay way in ways)
                {
                    this.AddWay(way);
                }
            }
        }

        /// <summary>
        /// Gets the ways.
        /// </summary>
        public IList<OsmWay> Ways
        {
            get { return this.ways; }
        }

        /// <summary>
        /// Gets the number of ways.
        /// </summary>
        public int WaysCount
        {
            get { return this.ways.Count; }
        }

        /// <summary>
        /// Adds the way; a way already in the graph is not added again.
        /// </summary>
        /// <param name="way">The way.</param>
        public void AddWay(OsmWay way)
        {
            if (way == null)
            {
                throw new ArgumentNullException("way");
            }

            if (this.wayIds.Add(way.ObjectId))
            {
                this.ways.Add(way);
            }
        }

        /// <summary>
        /// Creates a graph of the ways for which the predicate holds.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The new graph.</returns>
        public OsmWaysGraph Filter(Func<OsmWay, bool> predicate)
        {
            return new OsmWaysGraph(this.ways.Where(predicate), this.ignoreDirection);
        }

        /// <summary>
        /// Merges the ways passing the filter into polylines. Ways with fewer than two nodes are left
        /// out.
        /// </summary>
        /// <param name="segmentFilterFunc">Selects the ways to use.</param>
        /// <param name="segmentsMergeFunc">Tells whether two adjacent ways may be merged.</param>
        /// <param name="ignoreDirection">If <c>true</c>, ways may be walked backwards to merge.</param>
        /// <param name="osmDataSource">The data holding the nodes of the ways.</param>
        /// <returns>The polylines.</returns>
        public IList<ConnectedOsmWaysCollection> BuildPolylines(
            Func<ITaggedObject, bool> segmentFilterFunc,
            Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc,
            bool ignoreDirection,
            IOsmDataFastAccess osmDataSource)
        {
            List<OsmWay> selectedWays = this.ways.Where(w => w.NodesCount >= 2 && segmentFilterFunc(w)).ToList();
            OpenClosedConsolidatedPolylines consolidated = new WaysToPolylinesConsolidator().Consolidate(
                selectedWays, (a, b) => segmentsMergeFunc(a, b), ignoreDirection || this.ignoreDirection);
            List<ConnectedOsmWaysCollection> polylines = new List<ConnectedOsmWaysCollection>();
            polylines.AddRange(consolidated.OpenPolylines);
            polylines.AddRange(consolidated.ClosedPolylines);
            foreach (ConnectedOsmWaysCollection polyline in polylines)
            {
                polyline.OsmDataSource = osmDataSource;
            }

            return polylines;
        }
    }
}
