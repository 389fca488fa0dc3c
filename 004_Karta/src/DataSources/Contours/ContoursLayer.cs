/*
 * Map layer over a ContoursDataSource. It exposes the source's feature query executor and, when
 * painting slots are registered, runs the layer's rendering rules through a rendering rules
 * processor built on that executor. Because the executor is read from the source on every access,
 * a source reload is picked up by the layer without any further step.
 */
using Karta.RenderingRules;
using Valtenor.Common.Misc;
using Valtenor.OsmLibrary.Features;

namespace Karta.DataSources.Contours
{
	public class ContoursLayer : SourceBasedMapDataLayerBase<ContoursDataSource>, IQueryable
	{
		public ContoursLayer(ContoursDataSource source, IRenderingPropertiesRegistry renderingPropertiesRegistry, IRenderingRulesProcessorFactory renderingRulesProcessorFactory)
			: base(source)
		{
			this.renderingPropertiesRegistry = renderingPropertiesRegistry;
			this.renderingRulesProcessorFactory = renderingRulesProcessorFactory;
		}

		/// <inheritdoc/>
		public IFeatureQueryExecutor FeatureQueryExecutor { get { return Source.FeatureQueryExecutor; } }

		/// <inheritdoc/>
		public override IMapDataLayer CloneLayer()
		{
			// The clone shares the same source instance; only the layer-level settings are copied
			// by CopyToClone.
			ContoursLayer clone = new ContoursLayer(Source, renderingPropertiesRegistry, renderingRulesProcessorFactory);
			CopyToClone(clone);
			return clone;
		}

		/// <inheritdoc/>
		public override void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
		{
			// The processor is created for this call and held by a lease together with its
			// factory; the lease is disposed as soon as the rules have been processed.
			using (var r = new FactoryLease<IRenderingRulesProcessor>(renderingRulesProcessorFactory.Create(FeatureQueryExecutor, mapPaintingSlotsRegistry), renderingRulesProcessorFactory))
			{
				r.Obj.Process(Rules, this);
			}
		}

		private readonly IRenderingPropertiesRegistry renderingPropertiesRegistry;
		private readonly IRenderingRulesProcessorFactory renderingRulesProcessorFactory;
	}
}
