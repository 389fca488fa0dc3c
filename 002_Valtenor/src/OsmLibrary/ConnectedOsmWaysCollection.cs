namespace Valtenor.OsmLibrary
{
    using System;
    using System.Collections.Generic;
    using Valtenor.Geometry;
    using Valtenor.OsmLibrary.Features;

    /// <summary>
    /// Ways joined end to end into one polyline (closed when it ends where it starts). The points are
    /// looked up in <see cref="OsmDataSource"/>, which must be set before they are read. The tags are
    /// those of the first way.
    /// </summary>
    public class ConnectedOsmWaysCollection : IFeaturePolygonElement, IFeaturePolylineElement
    {
        private readonly List<OsmWay> constituentWays = new List<OsmWay>();
        private readonly List<long> nodes = new List<long>();
        private IOsmDataFastAccess osmDataSource;
        private PointD2List points;
        private Bounds2 bounds;

        /// <summary>
        /// Gets the ways, in polyline order.
        /// </summary>
        public IList<OsmWay> ConstituentWays
        {
            get { return this.constituentWays; }
        }

        /// <summary>
        /// Gets the node IDs of the polyline (a node shared by two joined ways appears once).
        /// </summary>
        public IEnumerable<long> Nodes
        {
            get { return this.nodes; }
        }

        /// <summary>
        /// Gets the number of node IDs.
        /// </summary>
        public int NodesCount
        {
            get { return this.nodes.Count; }
        }

        /// <summary>
        /// Gets the first node ID.
        /// </summary>
        public long FirstNode
        {
            get { return this.nodes[0]; }
        }

        /// <summary>
        /// Gets the last node ID.
        /// </summary>
        public long LastNode
        {
            get { return this.nodes[this.nodes.Count - 1]; }
        }

        /// <summary>
        /// Gets a value indicating whether the polyline ends at its first node.
        /// </summary>
        public bool IsClosed
        {
            get { return this.nodes.Count > 2 && this.FirstNode == this.LastNode; }
        }

        /// <summary>
        /// Gets or sets the data the node positions are taken from.
        /// </summary>
        public IOsmDataFastAccess OsmDataSource
        {
            get
            {
                return this.osmDataSource;
            }

            set
            {
                this.osmDataSource = value;
                this.points = null;
                this.bounds = null;
            }
        }

        /// <inheritdoc />
        public IPointD2List Points
        {
            get
            {
                if (this.points == null)
                {
                    this.points = FeatureGeometry.BuildPoints(this.nodes, this.nodes.Count, this.osmDataSource);
                }

                return this.points;
            }
        }

        /// <inheritdoc />
        public Bounds2 Bounds
        {
            get
            {
                if (this.bounds == null)
                {
                    this.bounds = new Bounds2(this.Points);
                }

                return this.bounds;
            }
        }

        /// <inheritdoc />
        public double Area
        {
            get { return FeatureGeometry.RingArea(this.Points); }
        }

        /// <inheritdoc />
        public PointD2 CenterPoint
        {
            get { return FeatureGeometry.RingCenter(this.Points); }
        }

        /// <inheritdoc />
        public bool IsMultipolygon
        {
            get { return false; }
        }

        /// <inheritdoc />
        public bool IsValidPolygon
        {
            get { return this.Points.PointsCount >= 3; }
        }

        /// <inheritdoc />
        public FeatureElementInfo ElementInfo
        {
            get
            {
                OsmWay firstWay = this.constituentWays.Count > 0 ? this.constituentWays[0] : null;
                var elementInfo = new FeatureElementInfo("OSM ways", firstWay);
                if (firstWay != null)
                {
                    elementInfo.Id = firstWay.ObjectId;
                }

                elementInfo.Properties.Add("ways", this.constituentWays.Count);
                elementInfo.Properties.Add("nodes", this.nodes.Count);
                return elementInfo;
            }
        }

        /// <summary>
        /// Appends a way at the end of the polyline. Its first node (its last one when reversed)
        /// must be the current last node, unless the polyline is empty.
        /// </summary>
        /// <param name="way">The way.</param>
        /// <param name="reversed">If <c>true</c>, the way is walked from its last node.</param>
        public void AppendWay(OsmWay way, bool reversed)
        {
            List<long> wayNodes = NodesOf(way, reversed);

            if (this.nodes.Count > 0 && wayNodes.Count > 0)
            {
                if (wayNodes[0] != this.LastNode)
                {
                    throw new ArgumentException("The way does not start at the end of the polyline.", "way");
                }

                wayNodes.RemoveAt(0);
            }

            this.nodes.AddRange(wayNodes);
            this.constituentWays.Add(way);
            this.points = null;
            this.bounds = null;
        }

        /// <summary>
        /// Prepends a way at the start of the polyline. Its last node (its first one when reversed)
        /// must be the current first node.
        /// </summary>
        /// <param name="way">The way.</param>
        /// <param name="reversed">If <c>true</c>, the way is walked from its last node.</param>
        public void PrependWay(OsmWay way, bool reversed)
        {
            List<long> wayNodes = NodesOf(way, reversed);

            if (this.nodes.Count > 0 && wayNodes.Count > 0)
            {
                if (wayNodes[wayNodes.Count - 1] != this.FirstNode)
                {
                    throw new ArgumentException("The way does not end at the start of the polyline.", "way");
                }

                wayNodes.RemoveAt(wayNodes.Count - 1);
            }

            this.nodes.InsertRange(0, wayNodes);
            this.constituentWays.Insert(0, way);
            this.points = null;
            this.bounds = null;
        }

        /// <inheritdoc />
        public bool HasTag(string key)
        {
            return this.constituentWays.Count > 0 && this.constituentWays[0].HasTag(key);
        }

        /// <inheritdoc />
        public string GetTagValue(string key)
        {
            return this.constituentWays.Count > 0 ? this.constituentWays[0].GetTagValue(key) : null;
        }

        /// <summary>
        /// The way's nodes in the order it is walked.
        /// </summary>
        private static List<long> NodesOf(OsmWay way, bool reversed)
        {
            if (way == null)
            {
                throw new ArgumentNullException("way");
            }

            List<long> wayNodes = new List<long>(way.Nodes);
            if (reversed)
            {
                wayNodes.Reverse();
            }

            return wayNodes;
        }
    }
}
