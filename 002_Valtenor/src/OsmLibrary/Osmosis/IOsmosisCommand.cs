namespace Valtenor.OsmLibrary.Osmosis
{
    /// <summary>
    /// An Osmosis task that renders its command line arguments.
    /// </summary>
    public interface IOsmosisCommand
    {
        /// <summary>
        /// Adds the command's arguments to the client.
        /// </summary>
        /// <param name="osmosisClient">The osmosis client.</param>
        void RenderCommandLine(IOsmosisClient osmosisClient);
    }
}
