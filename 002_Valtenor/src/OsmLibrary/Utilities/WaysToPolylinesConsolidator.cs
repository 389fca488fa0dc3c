using System;
using System.Collections.Generic;
using System.Globalization;

namespace Valtenor.OsmLibrary.Utilities {
    /// <summary>
    /// Joins ways that share end nodes into polylines. Each polyline grows at both ends as long as
    /// an unused way starts or ends at its end node (the first such way in the input order is
    /// taken), and stops growing once it is closed.
    /// </summary>
    public class WaysToPolylinesConsolidator {
        /// <summary>
        /// Joins the ways; the direction of a way does not matter (a way may be walked backwards).
        /// A way listed twice is used once.
        /// </summary>
        /// <param name="ways">The ways.</param>
        /// <returns>The closed and open polylines.</returns>
        /// <exception cref="WaysToPolylinesConsolidatorException">A way has fewer than two nodes.</exception>
        public OpenClosedConsolidatedPolylines Consolidate(IList<OsmWay> ways) {
            return this.Consolidate(ways, (a, b) => true, true);
        }

        /// <summary>
        /// Joins the ways.
        /// </summary>
        /// <param name="ways">The ways.</param>
        /// <param name="mergeFunc">Tells whether the way at the end of a polyline (first argument)
        /// may be joined with the next way (second argument).</param>
        /// <param name="ignoreDirection">If <c>false</c>, ways are joined only head to tail.</param>
        /// <returns>The closed and open polylines.</returns>
        /// <exception cref="WaysToPolylinesConsolidatorException">A way has fewer than two nodes.</exception>
        public OpenClosedConsolidatedPolylines Consolidate(IList<OsmWay> ways, Func<OsmWay, OsmWay, bool> mergeFunc, bool ignoreDirection) {
            if (ways == null) {
                throw new ArgumentNullException("ways");
            }

            // ways indexed by their end nodes
            var waysByEndNode = new Dictionary<long, List<int>>();
            var uniqueWays = new List<OsmWay>();
            var seenWayIds = new HashSet<long>();
            foreach (OsmWay way in ways) {
                if (!seenWayIds.Add(way.ObjectId)) {
                    continue;
                }

                if (way.NodesCount < 2) {
                    throw new WaysToPolylinesConsolidatorException(string.Format(CultureInfo.InvariantCulture, "Way {0} has fewer than two nodes.", way.ObjectId));
                }

                uniqueWays.Add(way);
                AddToIndex(waysByEndNode, way.Nodes[0], uniqueWays.Count - 1);
                AddToIndex(waysByEndNode, way.Nodes[way.NodesCount - 1], uniqueWays.Count - 1);
            }

            var used = new bool[uniqueWays.Count];
            var result = new OpenClosedConsolidatedPolylines();
            for (int i = 0; i < uniqueWays.Count; i++) {
                if (used[i]) {
                    continue;
                }

                used[i] = true;
                var polyline = new ConnectedOsmWaysCollection();
                polyline.AppendWay(uniqueWays[i], false);

                // grow at the end, then at the start
                while (!polyline.IsClosed && this.Extend(polyline, uniqueWays, waysByEndNode, used, mergeFunc, ignoreDirection, true)) {
                }

                while (!polyline.IsClosed && this.Extend(polyline, uniqueWays, waysByEndNode, used, mergeFunc, ignoreDirection, false)) {
                }

                if (polyline.IsClosed) {
                    result.ClosedPolylines.Add(polyline);
                }
                else {
                    result.OpenPolylines.Add(polyline);
                }
            }

            return result;
        }

        private bool Extend(
            ConnectedOsmWaysCollection polyline,
            IList<OsmWay> ways,
            IDictionary<long, List<int>> waysByEndNode,
            bool[] used,
            Func<OsmWay, OsmWay, bool> mergeFunc,
            bool ignoreDirection,
            bool atEnd) {
            long endNode = atEnd ? polyline.LastNode : polyline.FirstNode;
            OsmWay endWay = atEnd ? polyline.ConstituentWays[polyline.ConstituentWays.Count - 1] : polyline.ConstituentWays[0];
            List<int> candidates;
            if (!waysByEndNode.TryGetValue(endNode, out candidates)) {
                return false;
            }

            foreach (int candidateIndex in candidates) {
                if (used[candidateIndex]) {
                    continue;
                }

                OsmWay candidate = ways[candidateIndex];
                long candidateFirst = candidate.Nodes[0];
                long candidateLast = candidate.Nodes[candidate.NodesCount - 1];

                // at the end the candidate should start at the end node; at the start it should end there
                bool fitsForward = atEnd ? candidateFirst == endNode : candidateLast == endNode;
                bool fitsReversed = atEnd ? candidateLast == endNode : candidateFirst == endNode;
                bool reversed;
                if (fitsForward) {
                    reversed = false;
                }
                else if (fitsReversed && ignoreDirection) {
                    reversed = true;
                }
                else {
                    continue;
                }

                bool mayMerge = atEnd ? mergeFunc(endWay, candidate) : mergeFunc(candidate, endWay);
                if (!mayMerge) {
                    continue;
                }

                used[candidateIndex] = true;
                if (atEnd) {
                    polyline.AppendWay(candidate, reversed);
                }
                else {
                    polyline.PrependWay(candidate, reversed);
                }

                return true;
            }

            return false;
        }

        private static void AddToIndex(IDictionary<long, List<int>> index, long nodeId, int wayIndex) {
            List<int> wayIndexes;
            if (!index.TryGetValue(nodeId, out wayIndexes)) {
                wayIndexes = new List<int>();
                index.Add(nodeId, wayIndexes);
            }

            if (!wayIndexes.Contains(wayIndex)) {
                wayIndexes.Add(wayIndex);
            }
        }
    }
}
