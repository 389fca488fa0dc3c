namespace Valtenor.OsmLibrary.Osmosis
{
    /// <summary>
    /// An Osmosis task that produces an entity stream (a reader, a filter...).
    /// </summary>
    public interface IOutputStreamCommand : IOsmosisCommand
    {
    }
}
