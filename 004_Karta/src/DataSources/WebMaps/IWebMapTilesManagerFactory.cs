/*
 * Creates a tiles manager bound to a single web map provider.
 */
using Valtenor.Common.Misc;

namespace Karta.DataSources.WebMaps
{
    public interface IWebMapTilesManagerFactory : IFactory
    {
        #region Functions

        IWebMapTilesManager CreateManager(IWebMapProvider webMapProvider);

        #endregion
    }
}
