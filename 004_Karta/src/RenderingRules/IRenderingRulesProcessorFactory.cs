/*
 * Creates rules processors from a feature query executor and a map painting slots registry.
 */
using Valtenor.Common.Misc;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    public interface IRenderingRulesProcessorFactory : IFactory
    {
        IRenderingRulesProcessor Create(IFeatureQueryExecutor featureQueryExecutor,
            IMapPaintingSlotsRegistry mapPaintingSlotsRegistry);
    }
}
