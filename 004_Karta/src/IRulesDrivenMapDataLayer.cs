/*
 * A map data layer that also exposes the rendering ruleset driving it.
 */
using Karta.RenderingRules;

namespace Karta
{
    public interface IRulesDrivenMapDataLayer : IMapDataLayer, IMapSource, System.IDisposable, IPaintableObjectsFactory
    {
        #region Properties

        IRenderingRuleset Rules { get; }
        
        #endregion
    }
}
