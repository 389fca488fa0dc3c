/*
 * Disposable index of cached tiles keyed by a tile key string, supporting add, find, remove and
 * clear.
 */
using System;

namespace Karta.DataSources.WebMaps
{
    public interface IWebMapTilesCacheIndex : IDisposable
    {
        #region Functions

        void AddTile(CachedWebMapTile tile);

        void Clear();

        CachedWebMapTile FindTile(string tileKey);

        void RemoveTile(string tileKey);

        #endregion
    }
}
