namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using Valtenor.OsmLibrary.Graphs;
    using Valtenor.Geometry;
    using Valtenor.OsmLibrary.Specifications;

    /// <summary>
    /// A feature of OSM data (WGS 84): points, polygons, ready polylines and graphs of ways that are
    /// merged into polylines on request.
    /// </summary>
    public class OsmFeature : IFeature
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OsmFeature));

        private readonly IFeatureReference featureReference;
        private readonly IOsmDataDirectAndFastAccess osmData;
        private readonly List<IFeaturePointElement> points = new List<IFeaturePointElement>();
        private readonly List<IFeaturePolygonElement> polygons = new List<IFeaturePolygonElement>();
        private readonly List<IFeaturePolylineElement> polylines = new List<IFeaturePolylineElement>();
        private readonly List<OsmWaysGraph> waysGraphs = new List<OsmWaysGraph>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmFeature"/> class.
        /// </summary>
        /// <param name="featureReference">The feature reference.</param>
        /// <param name="osmData">The data holding the nodes of the ways; may be <c>null</c> when no
        /// ways graph is added.</param>
        public OsmFeature(IFeatureReference featureReference, IOsmDataDirectAndFastAccess osmData)
        {
            this.featureReference = featureReference;
            this.osmData = osmData;
        }

        /// <inheritdoc />
        public string Name
        {
            get { return this.featureReference != null ? this.featureReference.Name : null; }
        }

        /// <inheritdoc />
        public int Srid
        {
            get { return 4326; }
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
            get { return this.featureReference; }
        }

        /// <inheritdoc />
        public bool IsEmpty
        {
            get
            {
                return this.points.Count == 0 && this.polygons.Count == 0 && this.polylines.Count == 0
                    && this.waysGraphs.All(g => g.WaysCount == 0);
            }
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
            get { return true; }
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

        /// <summary>
        /// Adds a graph of ways.
        /// </summary>
        public void AddOsmWaysGraph(OsmWaysGraph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            this.waysGraphs.Add(graph);
        }

        /// <inheritdoc />
        public IList<IFeaturePolylineElement> GetPolylines(Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc, bool ignoreDirection)
        {
            var result = new List<IFeaturePolylineElement>();
            foreach (IFeaturePolylineElement polyline in this.polylines)
            {
                if (segmentFilterFunc(polyline))
                {
                    result.Add(polyline);
                }
            }

            foreach (OsmWaysGraph graph in this.waysGraphs)
            {
                result.AddRange(graph.BuildPolylines(segmentFilterFunc, segmentsMergeFunc, ignoreDirection, this.osmData).Cast<IFeaturePolylineElement>());
            }

            return result;
        }

        /// <inheritdoc />
        public IFeature Merge(IFeature feature)
        {
            if (feature == null)
            {
                return this;
            }

            this.points.AddRange(feature.Points);
            this.polygons.AddRange(feature.Polygons);
            OsmFeature osmFeature = feature as OsmFeature;
            if (osmFeature != null)
            {
                this.polylines.AddRange(osmFeature.polylines);
                this.waysGraphs.AddRange(osmFeature.waysGraphs);
            }
            else
            {
                this.polylines.AddRange(feature.GetPolylines(x => true, (a, b) => false, false));
            }

            return this;
        }

        /// <inheritdoc />
        public IDictionary<int, IFeature> Split(Func<ITaggedObject, int> splitFunction)
        {
            var parts = new Dictionary<int, OsmFeature>();
            Func<ITaggedObject, OsmFeature> partOf = element =>
            {
                int key = splitFunction(element);
                OsmFeature part;
                if (!parts.TryGetValue(key, out part))
                {
                    part = new OsmFeature(this.featureReference, this.osmData);
                    parts.Add(key, part);
                }

                return part;
            };

            foreach (IFeaturePointElement point in this.points)
            {
                partOf(point).AddPoint(point);
            }

            foreach (IFeaturePolygonElement polygon in this.polygons)
            {
                partOf(polygon).AddPolygon(polygon);
            }

            foreach (IFeaturePolylineElement polyline in this.polylines)
            {
                partOf(polyline).AddPolyline(polyline);
            }

            foreach (OsmWaysGraph graph in this.waysGraphs)
            {
                // each part gets its own graph, so ways only merge within their part
                var partGraphs = new Dictionary<OsmFeature, OsmWaysGraph>();
                foreach (OsmWay way in graph.Ways)
                {
                    OsmFeature part = partOf(way);
                    OsmWaysGraph partGraph;
                    if (!partGraphs.TryGetValue(part, out partGraph))
                    {
                        partGraph = new OsmWaysGraph(null, false);
                        partGraphs.Add(part, partGraph);
                        part.AddOsmWaysGraph(partGraph);
                    }

                    partGraph.AddWay(way);
                }
            }

            return parts.ToDictionary(p => p.Key, p => (IFeature)p.Value);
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

        private OsmFeature Filter(ISpatialCondition filter, bool positive, ISpatialConditionEvaluationContext context)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Applying filter (filter={0}, positive={1})", filter, positive);
            }

            var filtered = new OsmFeature(this.featureReference, this.osmData);
            filtered.points.AddRange(this.points.Where(p => filter.IsMatch(p, context) == positive));
            filtered.polygons.AddRange(this.polygons.Where(p => filter.IsMatch(p, context) == positive));
            filtered.polylines.AddRange(this.polylines.Where(p => filter.IsMatch(p, context) == positive));
            foreach (OsmWaysGraph graph in this.waysGraphs)
            {
                filtered.waysGraphs.Add(graph.Filter(w => filter.IsMatch(w, context) == positive));
            }

            return filtered;
        }
    }
}
