/*
 * Creates a rendering context for a given map.
 */
using Valtenor.Common.Misc;

namespace Karta
{
    public interface IMapRenderingContextFactory : IFactory
    {
        #region Functions

        IMapRenderingContext CreateContext(IMap map);

        #endregion
    }
}
