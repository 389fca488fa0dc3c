namespace Valtenor.OsmLibrary.Osmosis
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Represents an Osmosis Tee command.
    /// </summary>
    public class TeeCommand : IInputStreamCommand, IOutputStreamCommand
    {
        private readonly IList<IInputStreamCommand> destinationCommands;

        /// <summary>
        /// Initializes a new instance of the <see cref="TeeCommand"/> class.
        /// </summary>
        /// <param name="destinationCommands">The destination commands.</param>
        public TeeCommand(IList<IInputStreamCommand> destinationCommands)
        {
            this.destinationCommands = destinationCommands;
        }

        #region IOsmosisCommand Members

        /// <summary>
        /// Renders the command line.
        /// </summary>
        /// <param name="osmosisClient">The osmosis client.</param>
        public void RenderCommandLine(IOsmosisClient osmosisClient)
        {
            // The branch count comes first, then each destination's arguments in list order; the
            // count has to match the branches that follow. An empty list renders "--tee 0" with
            // nothing after it.
            osmosisClient.AddCommandLineArgument("--tee");
            osmosisClient.AddCommandLineArgument(this.destinationCommands.Count.ToString(
                CultureInfo.InvariantCulture));
            foreach (IInputStreamCommand command in this.destinationCommands)
            {
                command.RenderCommandLine(osmosisClient);
            }
        }

        #endregion
    }
}
