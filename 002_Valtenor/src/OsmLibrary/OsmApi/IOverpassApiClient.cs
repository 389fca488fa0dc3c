namespace Valtenor.OsmLibrary.OsmApi
{
    /// <summary>
    /// A client of an Overpass API server (registered with the container; the program has no
    /// implementation and nothing calls it yet).
    /// </summary>
    public interface IOverpassApiClient
    {
    }
}
