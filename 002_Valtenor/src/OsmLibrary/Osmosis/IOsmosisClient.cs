namespace Valtenor.OsmLibrary.Osmosis
{
    using System.Collections.Generic;

    /// <summary>
    /// Builds the command line of an Osmosis run from its commands.
    /// </summary>
    public interface IOsmosisClient
    {
        /// <summary>
        /// Gets the command line arguments (filled by <see cref="ConstructCommandLineArgs"/>).
        /// </summary>
        IList<string> CommandLineArguments { get; }

        /// <summary>
        /// Gets the names of the files the run writes.
        /// </summary>
        IList<string> OutputFileNames { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Osmosis runs in verbose mode.
        /// </summary>
        bool Verbose { get; set; }

        /// <summary>
        /// Adds a command; commands render in the order they were added.
        /// </summary>
        void AddCommand(IOsmosisCommand command);

        /// <summary>
        /// Adds one command line argument.
        /// </summary>
        void AddCommandLineArgument(string arg);

        /// <summary>
        /// Builds the command line arguments from the options and commands.
        /// </summary>
        void ConstructCommandLineArgs();
    }
}
