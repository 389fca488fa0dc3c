namespace Valtenor.Common.Caching
{
    /// <summary>
    /// Turns a resource location (absolute, or relative to a base location) into a <see cref="ResourceData"/>.
    /// </summary>
    public interface IResourceResolver
    {
        /// <summary>
        /// Gets or sets the location relative locations are resolved against.
        /// </summary>
        string BaseLocation { get; set; }

        /// <summary>
        /// Resolves the location.
        /// </summary>
        /// <param name="resourceLocation">The location.</param>
        /// <returns>The resource.</returns>
        ResourceData ResolveResource(string resourceLocation);
    }
}
