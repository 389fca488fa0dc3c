namespace Valtenor.OsmLibrary.Features
{
    using System;
    using Valtenor.Geometry;

    /// <summary>
    /// Base of the feature elements made from a single OSM way: the way's tags, and its points
    /// looked up in the data source (built on first access and cached).
    /// </summary>
    public abstract class OsmWayAsFeatureElementBase : ITaggedObject, IFeatureGeometryElement
    {
        private readonly OsmWay way;
        private readonly IOsmDataFastAccess osmDataSource;
        private PointD2List points;
        private Bounds2 bounds;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmWayAsFeatureElementBase"/> class.
        /// </summary>
        /// <param name="way">The way.</param>
        /// <param name="osmDataSource">The data holding the way's nodes.</param>
        protected OsmWayAsFeatureElementBase(OsmWay way, IOsmDataFastAccess osmDataSource)
        {
            if (way == null)
            {
                throw new ArgumentNullException("way");
            }

            this.way = way;
            this.osmDataSource = osmDataSource;
        }

        /// <summary>
        /// Gets the way.
        /// </summary>
        public OsmWay Way
        {
            get { return this.way; }
        }

        /// <summary>
        /// Gets the data holding the way's nodes.
        /// </summary>
        public IOsmDataFastAccess OsmDataSource
        {
            get { return this.osmDataSource; }
        }

        /// <summary>
        /// Gets the points of the way's nodes that the data source has.
        /// </summary>
        public PointD2List Points
        {
            get
            {
                if (this.points == null)
                {
                    this.points = FeatureGeometry.BuildPoints(this.way.Nodes, this.way.NodesCount, this.osmDataSource);
                }

                return this.points;
            }
        }

        /// <inheritdoc />
        IPointD2List IFeatureGeometryElement.Points
        {
            get { return this.Points; }
        }

        /// <summary>
        /// Gets the bounds of the points.
        /// </summary>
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
        public bool HasTag(string key)
        {
            return this.way.HasTag(key);
        }

        /// <inheritdoc />
        public string GetTagValue(string key)
        {
            return this.way.GetTagValue(key);
        }
    }
}
