namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Valtenor.OsmLibrary.Graphs;
    using Valtenor.OsmLibrary.Specifications;

    /// <summary>
    /// A feature of OSM data (WGS 84): points, polygons, ready polylines and graphs of ways that are
    /// merged into polylines on request.
    /// </summary>
    public class OsmFeature : FeatureBase
    {
        private readonly IFeatureReference featureReference;
        private readonly IOsmDataDirectAndFastAccess osmData;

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
        public override string Name
        {
            get { return this.featureReference != null ? this.featureReference.Name : null; }
        }

        /// <inheritdoc />
        public override int Srid
        {
            get { return 4326; }
        }

        /// <inheritdoc />
        public override IFeatureReference FeatureReference
        {
            get { return this.featureReference; }
        }

        /// <inheritdoc />
        public override bool SupportsElementLayering
        {
            get { return true; }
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

            this.WaysGraphs.Add(graph);
        }

        /// <inheritdoc />
        public override IList<IFeaturePolylineElement> GetPolylines(Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc, bool ignoreDirection)
        {
            var result = new List<IFeaturePolylineElement>();
            foreach (IFeaturePolylineElement polyline in this.ReadyPolylines)
            {
                if (segmentFilterFunc(polyline))
                {
                    result.Add(polyline);
                }
            }

            foreach (OsmWaysGraph graph in this.WaysGraphs)
            {
                result.AddRange(graph.BuildPolylines(segmentFilterFunc, segmentsMergeFunc, ignoreDirection, this.osmData).Cast<IFeaturePolylineElement>());
            }

            return result;
        }

        /// <inheritdoc />
        protected override FeatureBase CreateEmpty()
        {
            return new OsmFeature(this.featureReference, this.osmData);
        }

        /// <summary>
        /// Takes the ready polylines and the ways graphs of another OSM feature as they are.
        /// </summary>
        protected override void MergePolylines(IFeature feature)
        {
            OsmFeature osmFeature = feature as OsmFeature;
            if (osmFeature != null)
            {
                this.ReadyPolylines.AddRange(osmFeature.ReadyPolylines);
                this.WaysGraphs.AddRange(osmFeature.WaysGraphs);
            }
            else
            {
                base.MergePolylines(feature);
            }
        }
    }
}
