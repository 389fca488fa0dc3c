/*
 * Registry and factory for web map providers: types are registered under a name, then listed,
 * checked, created by name and destroyed; Mapnik has its own creation method.
 */
using System.Collections.Generic;
using Karta.DataSources.WebMaps.Providers;

namespace Karta.DataSources.WebMaps
{
    public interface IWebMapProviderFactory
    {
        #region Functions

        MapnikWebMapProvider CreateMapnikWebMapProvider();

        IWebMapProvider CreateWebMapProvider(string name);

        void DestroyWebMapProvider(IWebMapProvider provider);

        bool HasMapProvider(string name);

        IEnumerable<string> ListMapProviders();

        void RegisterWebMapProvider<T>(string name) where T : class, IWebMapProvider;

        #endregion
    }
}
