namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Valtenor.Geometry;
    using Valtenor.OsmLibrary.Graphs;
    using Valtenor.OsmLibrary.Specifications;

    /// <summary>
    /// A feature keeping its points, polygons and ready polylines in lists, and graphs of ways that a
    /// derived feature merges into polylines on request.
    /// </summary>
    public abstract class FeatureBase : IFeature
    {
        private readonly List<IFeaturePointElement> points = new List<IFeaturePointElement>();
        private readonly List<IFeaturePolygonElement> polygons = new List<IFeaturePolygonElement>();
        private readonly List<IFeaturePolylineElement> polylines = new List<IFeaturePolylineElement>();
        private readonly List<OsmWaysGraph> waysGraphs = new List<OsmWaysGraph>();

        /// <inheritdoc />
        public abstract string Name { get; }

        /// <inheritdoc />
        public abstract int Srid { get; }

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
        public abstract IFeatureReference FeatureReference { get; }

        /// <inheritdoc />
        public bool IsEmpty
        {
            get { return this.points.Count == 0 && this.polygons.Count == 0 && this.polylines.Count == 0 && this.waysGraphs.All(g => g.WaysCount == 0); }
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
        public abstract bool SupportsElementLayering { get; }

        /// <summary>
        /// Gets the ready polylines (those added by <see cref="AddPolyline"/>).
        /// </summary>
        protected List<IFeaturePolylineElement> ReadyPolylines
        {
            get { return this.polylines; }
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
        /// Adds a ready polyline element (not merged with others).
        /// </summary>
        public void AddPolyline(IFeaturePolylineElement polyline)
        {
            this.polylines.Add(polyline);
        }

        /// <inheritdoc />
        public abstract IList<IFeaturePolylineElement> GetPolylines(Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc, bool ignoreDirection);

        /// <inheritdoc />
        public IFeature Merge(IFeature feature)
        {
            if (feature == null)
            {
                return this;
            }

            this.points.AddRange(feature.Points);
            this.polygons.AddRange(feature.Polygons);
            this.MergePolylines(feature);
            return this;
        }

        /// <summary>
        /// All elements go to the key the function gives them.
        /// </summary>
        public IDictionary<int, IFeature> Split(Func<ITaggedObject, int> splitFunction)
        {
            var parts = new Dictionary<int, IFeature>();
            Func<ITaggedObject, FeatureBase> partOf = element =>
            {
                int key = splitFunction(element);
                IFeature part;
                if (!parts.TryGetValue(key, out part))
                {
                    part = this.CreateEmpty();
                    parts.Add(key, part);
                }

                return (FeatureBase)part;
            };

            this.points.ForEach(p => partOf(p).AddPoint(p));
            this.polygons.ForEach(p => partOf(p).AddPolygon(p));
            this.polylines.ForEach(p => partOf(p).AddPolyline(p));
            foreach (OsmWaysGraph graph in this.waysGraphs)
            {
                // each part gets its own graph, so ways only merge within their part
                var partGraphs = new Dictionary<FeatureBase, OsmWaysGraph>();
                foreach (OsmWay way in graph.Ways)
                {
                    FeatureBase part = partOf(way);
                    OsmWaysGraph partGraph;
                    if (!partGraphs.TryGetValue(part, out partGraph))
                    {
                        partGraph = new OsmWaysGraph(null, false);
                        partGraphs.Add(part, partGraph);
                        part.waysGraphs.Add(partGraph);
                    }

                    partGraph.AddWay(way);
                }
            }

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

        /// <summary>
        /// Gets the graphs of ways, merged into polylines by <see cref="GetPolylines"/>.
        /// </summary>
        protected List<OsmWaysGraph> WaysGraphs
        {
            get { return this.waysGraphs; }
        }

        /// <summary>
        /// Creates an empty feature of the same kind, for the parts of a split and the results of a filter.
        /// </summary>
        protected abstract FeatureBase CreateEmpty();

        /// <summary>
        /// Adds the polylines of a merged feature; by default its polylines, taken whole.
        /// </summary>
        protected virtual void MergePolylines(IFeature feature)
        {
            this.polylines.AddRange(feature.GetPolylines(x => true, (a, b) => false, false));
        }

        private FeatureBase Filter(ISpatialCondition filter, bool positive, ISpatialConditionEvaluationContext context)
        {
            FeatureBase filtered = this.CreateEmpty();
            foreach (OsmWaysGraph graph in this.waysGraphs)
            {
                filtered.waysGraphs.Add(graph.Filter(w => filter.IsMatch(w, context) == positive));
            }

            filtered.points.AddRange(this.points.Where(p => filter.IsMatch(p, context) == positive));
            filtered.polygons.AddRange(this.polygons.Where(p => filter.IsMatch(p, context) == positive));
            filtered.polylines.AddRange(this.polylines.Where(p => filter.IsMatch(p, context) == positive));
            return filtered;
        }
    }
}
