namespace Valtenor.Common.Caching
{
    using System;

    /// <summary>
    /// Decides how a kind of resource is cached and fetched: which caches are used, the cache keys and paths,
    /// and how it is stored on and loaded from the disk cache.
    /// </summary>
    public interface IResourcePolicy
    {
        /// <summary>
        /// Gets a value indicating whether web resources are kept in the disk cache.
        /// </summary>
        bool UseDiskCache { get; }

        /// <summary>
        /// Gets a value indicating whether resources are kept in the memory cache.
        /// </summary>
        bool UseMemoryCache { get; }

        /// <summary>
        /// Gets how long to wait for a web download.
        /// </summary>
        TimeSpan WebDownloadTimeout { get; }

        /// <summary>
        /// Gives the path of the resource in the disk cache, relative to the cache root.
        /// </summary>
        /// <param name="resourceData">The resource.</param>
        /// <returns>The relative path.</returns>
        string ConstructDiskCachePath(ResourceData resourceData);

        /// <summary>
        /// Gives the key of the resource in the memory cache.
        /// </summary>
        /// <param name="resourceData">The resource.</param>
        /// <returns>The key.</returns>
        string ConstructMemoryCacheKey(ResourceData resourceData);

        /// <summary>
        /// Checks the resource before it is fetched and may set its status to stop the fetch.
        /// </summary>
        /// <param name="resourceData">The resource.</param>
        void PreCheckResourceData(ResourceData resourceData);

        /// <summary>
        /// Loads the resource from the disk cache.
        /// </summary>
        /// <param name="resourceData">The resource.</param>
        /// <param name="cache">The disk cache.</param>
        void LoadFromDiskCache(ResourceData resourceData, IDiskCache cache);

        /// <summary>
        /// Stores the fetched resource in the disk cache.
        /// </summary>
        /// <param name="resourceData">The resource.</param>
        /// <param name="cache">The disk cache.</param>
        /// <returns>The full path of the stored file.</returns>
        string SaveToDiskCache(ResourceData resourceData, IDiskCache cache);
    }
}
