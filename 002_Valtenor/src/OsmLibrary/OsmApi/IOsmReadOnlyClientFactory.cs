namespace Valtenor.OsmLibrary.OsmApi
{
    using Valtenor.Common.Misc;

    /// <summary>
    /// The container-implemented factory of read-only OSM API clients.
    /// </summary>
    public interface IOsmReadOnlyClientFactory : IFactory
    {
    }
}
