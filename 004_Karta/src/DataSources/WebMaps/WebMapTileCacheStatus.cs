/*
 * Where a tile stands: none, on disk, in memory, being fetched, or unavailable.
 */
namespace Karta.DataSources.WebMaps
{
    public enum WebMapTileCacheStatus
    {
        None,
        CachedOnDisk,
        CachedInMemory,
        BeingFetched,
        Unavailable,
    }
}
