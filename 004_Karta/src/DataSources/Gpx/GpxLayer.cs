/*
 * Map layer over a GpxDataSource that sends feature queries to the source's executor and registers
 * painting slots by running the layer's rendering rules. Clones share the same source, so they
 * also share its data and query executor.
 */
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Common.Misc;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.HitTesting;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary.Features;

using Karta.RenderingRules;

namespace Karta.DataSources.Gpx
{
    public partial class GpxLayer : SourceBasedMapDataLayerBase<GpxDataSource>, ITouchable, IQueryable
    {
        private readonly IRenderingRulesProcessorFactory renderingRulesProcessorFactory;

        public GpxLayer (GpxDataSource source, IRenderingRulesProcessorFactory renderingRulesProcessorFactory)
            : base (source)
        {
            this.renderingRulesProcessorFactory = renderingRulesProcessorFactory;
        }

        public IFeatureQueryExecutor FeatureQueryExecutor
        {
            get { return Source.FeatureQueryExecutor; }
        }

        public override IMapDataLayer CloneLayer ()
        {
            var layer = new GpxLayer (Source, renderingRulesProcessorFactory);
            CopyToClone (layer);
            return layer;
        }

        public ITouchableMapElement FindMapElementRepresentingObject (object obj)
        {
            // No map element is ever reported as representing a given object.
            return null;
        }

        public override void RegisterPaintingSlots (IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            // The processor lives only for this one Process call over the layer's Rules; the lease
            // is disposed when the using block ends and holds the factory that created the
            // processor.
            using (var lease =
                new FactoryLease<IRenderingRulesProcessor> (
                    renderingRulesProcessorFactory.Create (FeatureQueryExecutor, mapPaintingSlotsRegistry),
                    renderingRulesProcessorFactory))
            {
                lease.Obj.Process (Rules, this);
            }
        }
    }
}
