namespace Valtenor.OsmLibrary.CoastlinesProcessing
{
    using System;
    using Valtenor.Geometry;
    using Valtenor.OsmLibrary.Features;

    /// <summary>
    /// A land (island) or sea polygon made from coastlines, as a polygon element. It has no tags.
    /// </summary>
    public class CoastlineAsPoints : IFeaturePolygonElement
    {
        private readonly PointD2List points;
        private readonly bool isLand;
        private Bounds2 bounds;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoastlineAsPoints"/> class.
        /// </summary>
        /// <param name="points">The ring points.</param>
        /// <param name="isLand">If <c>true</c>, the polygon is land; otherwise sea.</param>
        public CoastlineAsPoints(PointD2List points, bool isLand)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            this.points = points;
            this.isLand = isLand;
        }

        /// <summary>
        /// Gets a value indicating whether the polygon is land.
        /// </summary>
        public bool IsLand
        {
            get { return this.isLand; }
        }

        /// <summary>
        /// Gets a value indicating whether the polygon is sea.
        /// </summary>
        public bool IsSea
        {
            get { return !this.isLand; }
        }

        /// <inheritdoc />
        public IPointD2List Points
        {
            get { return this.points; }
        }

        /// <inheritdoc />
        public Bounds2 Bounds
        {
            get
            {
                if (this.bounds == null)
                {
                    this.bounds = new Bounds2(this.points);
                }

                return this.bounds;
            }
        }

        /// <inheritdoc />
        public double Area
        {
            get { return FeatureGeometry.RingArea(this.points); }
        }

        /// <inheritdoc />
        public PointD2 CenterPoint
        {
            get { return FeatureGeometry.RingCenter(this.points); }
        }

        /// <inheritdoc />
        public bool IsMultipolygon
        {
            get { return false; }
        }

        /// <inheritdoc />
        public bool IsValidPolygon
        {
            get { return this.points.PointsCount >= 3; }
        }

        /// <inheritdoc />
        public FeatureElementInfo ElementInfo
        {
            get
            {
                var elementInfo = new FeatureElementInfo(this.isLand ? "land" : "sea", this);
                elementInfo.Properties.Add("points", this.points.PointsCount);
                return elementInfo;
            }
        }

        /// <inheritdoc />
        public bool HasTag(string key)
        {
            return false;
        }

        /// <inheritdoc />
        public string GetTagValue(string key)
        {
            return null;
        }
    }
}
