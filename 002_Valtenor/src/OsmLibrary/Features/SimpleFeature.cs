namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Valtenor.Geometry;
    using Valtenor.OsmLibrary.Specifications;

    /// <summary>
    /// A feature holding ready-made elements, not tied to a feature reference (for example
    /// generated coastline polygons).
    /// </summary>
    public class SimpleFeature : IFeature
    {
        private readonly int srid;
        private readonly List<IFeaturePointElement> points = new List<IFeaturePointElement>();
        private readonly List<IFeaturePolygonElement> polygons = new List<IFeaturePolygonElement>();
        private readonly List<IFeaturePolylineElement> polylines = new List<IFeaturePolylineElement>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleFeature"/> class.
        /// </summary>
        /// <param name="srid">The spatial reference system of the coordinates.</param>
        public SimpleFeature(int srid)
        {
            this.srid = srid;
        }

        /// <inheritdoc />
        public string Name
        {
            get { return null; }
        }

        /// <inheritdoc />
        public int Srid
        {
            get { return this.srid; }
        }

        /// <inheritdoc />
        public Bounds2 Bounds
        {
            get
            {
                Bounds2 bounds = new Bounds2();
                foreach (IFeaturePointElement point in this.points)
                {
                    bounds.ExtendWith(point.Bounds);
                }

                foreach (IFeaturePolylineElement polyline in this.GetPolylines(x => true, (a, b) => false, false))
                {
                    bounds.ExtendWith(polyline.Bounds);
                }

                foreach (IFeaturePolygonElement polygon in this.polygons)
                {
                    bounds.ExtendWith(polygon.Bounds);
                }

                return bounds;
            }
        }

        /// <inheritdoc />
        public IFeatureReference FeatureReference
        {
            get { return null; }
        }

        /// <inheritdoc />
        public bool IsEmpty
        {
            get { return this.points.Count == 0 && this.polygons.Count == 0 && this.polylines.Count == 0; }
        }

        /// <inheritdoc />
        public IList<IFeaturePointElement> Points
        {
            get { return this.points; }
        }

        /// <inheritdoc />
        public IList<IFeaturePolygonElement> Polygons
        {
            get { return this.polygons; }
        }

        /// <inheritdoc />
        public bool SupportsElementLayering
        {
            get { return false; }
        }

        /// <summary>
        /// Adds a point element.
        /// </summary>
        public void AddPoint(IFeaturePointElement point)
        {
            this.points.Add(point);
        }

        /// <summary>
        /// Adds a polygon element.
        /// </summary>
        public void AddPolygon(IFeaturePolygonElement polygon)
        {
            this.polygons.Add(polygon);
        }

        /// <summary>
        /// Adds a polyline element.
        /// </summary>
        public void AddPolyline(IFeaturePolylineElement polyline)
        {
            this.polylines.Add(polyline);
        }

        /// <summary>
        /// Returns the polylines passing the filter; they are never merged.
        /// </summary>
        public IList<IFeaturePolylineElement> GetPolylines(Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc, bool ignoreDirection)
        {
            return this.polylines.Where(p => segmentFilterFunc(p)).ToList();
        }

        /// <inheritdoc />
        public IFeature Merge(IFeature feature)
        {
            if (feature != null)
            {
                this.points.AddRange(feature.Points);
                this.polygons.AddRange(feature.Polygons);
                this.polylines.AddRange(feature.GetPolylines(x => true, (a, b) => false, false));
            }

            return this;
        }

        /// <summary>
        /// All elements go to the key the function gives them.
        /// </summary>
        public IDictionary<int, IFeature> Split(Func<ITaggedObject, int> splitFunction)
        {
            var parts = new Dictionary<int, IFeature>();
            Func<ITaggedObject, SimpleFeature> partOf = element =>
            {
                int key = splitFunction(element);
                IFeature part;
                if (!parts.TryGetValue(key, out part))
                {
                    part = new SimpleFeature(this.srid);
                    parts.Add(key, part);
                }

                return (SimpleFeature)part;
            };

            this.points.ForEach(p => partOf(p).AddPoint(p));
            this.polygons.ForEach(p => partOf(p).AddPolygon(p));
            this.polylines.ForEach(p => partOf(p).AddPolyline(p));
            return parts;
        }

        /// <inheritdoc />
        public IFeature ApplyFilter(ISpatialCondition filter, ISpatialConditionEvaluationContext context)
        {
            return this.Filter(filter, true, context);
        }

        /// <inheritdoc />
        public IFeature ApplyFilterNegative(ISpatialCondition filter, ISpatialConditionEvaluationContext context)
        {
            return this.Filter(filter, false, context);
        }

        private SimpleFeature Filter(ISpatialCondition filter, bool positive, ISpatialConditionEvaluationContext context)
        {
            var filtered = new SimpleFeature(this.srid);
            filtered.points.AddRange(this.points.Where(p => filter.IsMatch(p, context) == positive));
            filtered.polygons.AddRange(this.polygons.Where(p => filter.IsMatch(p, context) == positive));
            filtered.polylines.AddRange(this.polylines.Where(p => filter.IsMatch(p, context) == positive));
            return filtered;
        }
    }
}
