/*
 * Shows an OSM data source as a map layer. The source is held through the base class, and the
 * layer exposes that source's OSM data and query executor. Slot registration runs the layer's
 * rules through a leased rules processor and then adds coastline slots. CloneLayer builds a new
 * layer on the same source object and services, so clones render the same data.
 */
using System.IO;
using Valtenor;
using Valtenor.Common.Misc;
using Valtenor.Common.Props;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Karta.DefaultMapping;
using Karta.MapElements;
using Karta.Painting;
using Karta.RenderingRules;
using System.Diagnostics.CodeAnalysis;

namespace Karta.DataSources
{
    public class OsmFileLayer : SourceBasedMapDataLayerBase<OsmFileMapDataSource>, IQueryable
    {
        readonly IRenderingPropertiesRegistry propertiesRegistry;
        readonly IRenderingRulesProcessorFactory renderingRulesProcessorFactory;
        readonly IUserSettings userSettings;

        public OsmFileLayer(OsmFileMapDataSource source, IRenderingPropertiesRegistry propertiesRegistry, IRenderingRulesProcessorFactory renderingRulesProcessorFactory, IUserSettings userSettings)
            : base(source)
        {
            this.propertiesRegistry = propertiesRegistry;
            this.renderingRulesProcessorFactory = renderingRulesProcessorFactory;
            this.userSettings = userSettings;
        }

        public IFeatureQueryExecutor FeatureQueryExecutor
        {
            // Delegates to the source, which creates its executor lazily and drops it whenever the
            // OSM data is replaced.
            get { return Source.FeatureQueryExecutor; }
        }

        public IInMemoryOsmDataSource OsmData
        {
            get { return Source.OsmData; }
        }

        #region IMapDataSource Members

        public override IMapDataLayer CloneLayer()
        {
            OsmFileLayer clone = new OsmFileLayer(Source, propertiesRegistry, renderingRulesProcessorFactory, userSettings);
            CopyToClone(clone);

            return clone;
        }

        public override void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            // The processor is leased from the factory for the duration of processing and handed
            // back when the lease is disposed; it queries features through FeatureQueryExecutor
            // and registers slots into the same registry.
            using (FactoryLease<IRenderingRulesProcessor> rulesProcessorFactory = new FactoryLease<IRenderingRulesProcessor>(renderingRulesProcessorFactory.Create(FeatureQueryExecutor, mapPaintingSlotsRegistry), renderingRulesProcessorFactory))
            {
                rulesProcessorFactory.Obj.Process(Rules, this);
            }

            // Coastline slots are registered after the rule-driven ones, with a new plugin
            // instance on each call.
            Karta.Plugins.CoastlinesPlugin coastlinesPlugin = new Karta.Plugins.CoastlinesPlugin(this, userSettings);
            coastlinesPlugin.RegisterPaintingSlots(mapPaintingSlotsRegistry);
        }

        #endregion
    }
}
