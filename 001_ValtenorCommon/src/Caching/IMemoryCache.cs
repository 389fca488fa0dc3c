namespace Valtenor.Common.Caching
{
    /// <summary>
    /// Keeps fetched resources in memory by key.
    /// </summary>
    public interface IMemoryCache
    {
        /// <summary>
        /// Tells whether a resource is cached under the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><c>true</c> if cached.</returns>
        bool IsCached(string key);

        /// <summary>
        /// Gets the resource cached under the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The resource.</returns>
        ResourceData Get(string key);

        /// <summary>
        /// Caches the resource under the key, replacing any earlier one.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="resourceData">The resource.</param>
        void Set(string key, ResourceData resourceData);
    }
}
