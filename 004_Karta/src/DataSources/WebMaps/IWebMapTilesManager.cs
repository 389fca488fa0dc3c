/*
 * Fetches the tiles a projection needs from one web map provider, in synchronous or asynchronous
 * mode.
 */
using System;
using System.Collections.Generic;

namespace Karta.DataSources.WebMaps
{
    public interface IWebMapTilesManager : IDisposable
    {
        #region Interface

        bool OfflineMode { get; set; }

        IWebMapProvider WebMapProvider { get; }

        IList<CachedWebMapTile> FetchTiles(Valtenor.MapProjections.IMapProjectionSystem mapProjection, bool asyncMode);

        /// <summary>
        /// Takes a timeout for the worker thread to shut down.
        /// </summary>
        void Shutdown(TimeSpan workerThreadShutdownTimeout);

        #endregion
    }
}
