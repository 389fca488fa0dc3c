namespace Valtenor.OsmLibrary.Osmosis
{
    /// <summary>
    /// An Osmosis task that takes an entity stream as input (a writer, a filter...).
    /// </summary>
    public interface IInputStreamCommand : IOsmosisCommand
    {
    }
}
