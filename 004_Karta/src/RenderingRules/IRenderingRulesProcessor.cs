/*
 * Runs a rendering ruleset over a map data layer.
 */
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    public interface IRenderingRulesProcessor
    {
        void Process(IRenderingRuleset ruleset, IMapDataLayer mapDataLayer);
    }
}
