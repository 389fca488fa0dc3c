namespace Valtenor.Common.Caching
{
    /// <summary>
    /// Fetches resources through the caches, as their policy decides.
    /// </summary>
    public interface IResourceFetcher
    {
        /// <summary>
        /// Fetches the resource.
        /// </summary>
        /// <typeparam name="TResource">The type of the resource object.</typeparam>
        /// <param name="resourceData">The resource.</param>
        /// <param name="resourcePolicy">The policy for the resource.</param>
        /// <returns>The resource object, or null if it could not be fetched.</returns>
        TResource FetchResource<TResource>(ResourceData resourceData, IResourcePolicy resourcePolicy)
            where TResource : class;
    }
}
