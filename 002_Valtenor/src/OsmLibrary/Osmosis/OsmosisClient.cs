namespace Valtenor.OsmLibrary.Osmosis
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the client for calling Osmosis.
    /// </summary>
    public class OsmosisClient : IOsmosisClient
    {
        /// <summary>
        /// Commands render in the order they were added, and that order is the pipeline order on
        /// the command line.
        /// </summary>
        private readonly List<IOsmosisCommand> commands = new List<IOsmosisCommand>();
        private readonly List<string> commandLineArguments = new List<string>();
        private readonly List<string> outputFileNames = new List<string>();
        private bool verbose;

        /// <summary>
        /// Gets the command line arguments.
        /// </summary>
        /// <value>The command line arguments.</value>
        public IList<string> CommandLineArguments
        {
            get { return this.commandLineArguments; }
        }

        /// <summary>
        /// Gets the output file names.
        /// </summary>
        /// <value>The output file names.</value>
        public IList<string> OutputFileNames
        {
            get { return this.outputFileNames; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether osmosis is run in verbose mode.
        /// </summary>
        /// <value><c>true</c> if verbose; otherwise, <c>false</c>.</value>
        public bool Verbose
        {
            get { return this.verbose; }
            set { this.verbose = value; }
        }

        /// <summary>
        /// Adds the command.
        /// </summary>
        /// <param name="command">The command.</param>
        public void AddCommand(IOsmosisCommand command)
        {
            this.commands.Add(command);
        }

        /// <summary>
        /// Adds the command line argument.
        /// </summary>
        /// <param name="arg">The ARG.</param>
        public void AddCommandLineArgument(string arg)
        {
            this.commandLineArguments.Add(arg);
        }

        /// <summary>
        /// Constructs the command line args.
        /// </summary>
        public void ConstructCommandLineArgs()
        {
            // Clearing keeps repeated calls from piling up arguments. It also drops any argument
            // added through AddCommandLineArgument before this call.
            this.commandLineArguments.Clear();
            // Global options come first, ahead of every task argument.
            this.AddCommandLineArgumentsForGlobalOptions();
            // Each command appends its own arguments back through AddCommandLineArgument.
            this.commands.ForEach(c => c.RenderCommandLine(this));
        }

        #region Private methods 

        private void AddCommandLineArgumentsForGlobalOptions()
        {
            if (this.verbose)
            {
                this.AddCommandLineArgument("-v");
            }
        }
        #endregion
    }
}
