namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using Valtenor.Geometry;

    /// <summary>
    /// An OSM multipolygon relation as a polygon element: outer rings and inner rings (holes), with
    /// the relation's tags.
    /// </summary>
    public class OsmMultipolygon : IFeatureMultipolygonElement
    {
        private readonly OsmRelation relation;
        private readonly List<IFeaturePolygonElement> outerPolygons = new List<IFeaturePolygonElement>();
        private readonly List<IFeaturePolygonElement> innerPolygons = new List<IFeaturePolygonElement>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmMultipolygon"/> class without rings.
        /// </summary>
        /// <param name="relation">The multipolygon relation.</param>
        public OsmMultipolygon(OsmRelation relation)
        {
            if (relation == null)
            {
                throw new ArgumentNullException("relation");
            }

            this.relation = relation;
        }

        /// <summary>
        /// Gets the relation.
        /// </summary>
        public OsmRelation Relation
        {
            get { return this.relation; }
        }

        /// <inheritdoc />
        public ICollection<IFeaturePolygonElement> OuterPolygons
        {
            get { return this.outerPolygons; }
        }

        /// <inheritdoc />
        public ICollection<IFeaturePolygonElement> InnerPolygons
        {
            get { return this.innerPolygons; }
        }

        /// <summary>
        /// Gets the points of all outer rings, one ring after another.
        /// </summary>
        public IPointD2List Points
        {
            get
            {
                PointD2List points = new PointD2List();
                foreach (IFeaturePolygonElement outerPolygon in this.outerPolygons)
                {
                    points.AddPoints(outerPolygon.Points);
                }

                return points;
            }
        }

        /// <summary>
        /// Gets the bounds of the outer rings.
        /// </summary>
        public Bounds2 Bounds
        {
            get
            {
                Bounds2 bounds = new Bounds2();
                foreach (IFeaturePolygonElement outerPolygon in this.outerPolygons)
                {
                    bounds.ExtendWith(outerPolygon.Bounds);
                }

                return bounds;
            }
        }

        /// <summary>
        /// Gets the area of the outer rings minus the area of the holes, in square metres.
        /// </summary>
        public double Area
        {
            get
            {
                double area = 0;
                foreach (IFeaturePolygonElement outerPolygon in this.outerPolygons)
                {
                    area += outerPolygon.Area;
                }

                foreach (IFeaturePolygonElement innerPolygon in this.innerPolygons)
                {
                    area -= innerPolygon.Area;
                }

                return Math.Max(0, area);
            }
        }

        /// <summary>
        /// Gets the center point of the largest valid outer ring.
        /// </summary>
        public PointD2 CenterPoint
        {
            get
            {
                IFeaturePolygonElement largest = null;
                double largestArea = -1;
                foreach (IFeaturePolygonElement outerPolygon in this.outerPolygons)
                {
                    if (outerPolygon.IsValidPolygon && outerPolygon.Area > largestArea)
                    {
                        largest = outerPolygon;
                        largestArea = outerPolygon.Area;
                    }
                }

                if (largest == null)
                {
                    throw new InvalidOperationException("The multipolygon has no valid outer ring.");
                }

                return largest.CenterPoint;
            }
        }

        /// <inheritdoc />
        public bool IsMultipolygon
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether at least one outer ring is valid.
        /// </summary>
        public bool IsValidPolygon
        {
            get { return this.outerPolygons.Exists(p => p.IsValidPolygon); }
        }

        /// <inheritdoc />
        public FeatureElementInfo ElementInfo
        {
            get
            {
                var elementInfo = new FeatureElementInfo("OSM multipolygon", this.relation);
                elementInfo.Id = this.relation.ObjectId;
                elementInfo.Properties.Add("outer rings", this.outerPolygons.Count);
                elementInfo.Properties.Add("inner rings", this.innerPolygons.Count);
                return elementInfo;
            }
        }

        /// <inheritdoc />
        public IPointD2List ListAllCenterPoints()
        {
            PointD2List centerPoints = new PointD2List(this.outerPolygons.Count);
            foreach (IFeaturePolygonElement outerPolygon in this.outerPolygons)
            {
                if (outerPolygon.IsValidPolygon)
                {
                    centerPoints.AddPoint(outerPolygon.CenterPoint);
                }
            }

            return centerPoints;
        }

        /// <inheritdoc />
        public bool HasTag(string key)
        {
            return this.relation.HasTag(key);
        }

        /// <inheritdoc />
        public string GetTagValue(string key)
        {
            return this.relation.GetTagValue(key);
        }
    }
}
