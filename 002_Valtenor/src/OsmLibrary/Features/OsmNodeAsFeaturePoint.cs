namespace Valtenor.OsmLibrary.Features
{
    using System;
    using Valtenor.Geometry;

    /// <summary>
    /// An OSM node as a point element of a feature.
    /// </summary>
    public class OsmNodeAsFeaturePoint : IFeaturePointElement
    {
        private readonly OsmNode node;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmNodeAsFeaturePoint"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        public OsmNodeAsFeaturePoint(OsmNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.node = node;
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        public OsmNode Node
        {
            get { return this.node; }
        }

        /// <inheritdoc />
        public double X
        {
            get { return this.node.X; }
        }

        /// <inheritdoc />
        public double Y
        {
            get { return this.node.Y; }
        }

        /// <inheritdoc />
        public PointD2 Point
        {
            get { return new PointD2(this.node.X, this.node.Y); }
        }

        /// <inheritdoc />
        public Bounds2 Bounds
        {
            get { return new Bounds2(this.node.X, this.node.Y, this.node.X, this.node.Y); }
        }

        /// <inheritdoc />
        public FeatureElementInfo ElementInfo
        {
            get
            {
                var elementInfo = new FeatureElementInfo("OSM node", this.node);
                elementInfo.Id = this.node.ObjectId;
                return elementInfo;
            }
        }

        /// <inheritdoc />
        public bool HasTag(string key)
        {
            return this.node.HasTag(key);
        }

        /// <inheritdoc />
        public string GetTagValue(string key)
        {
            return this.node.GetTagValue(key);
        }
    }
}
