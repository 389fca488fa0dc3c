namespace Valtenor.OsmLibrary.Osmosis
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Writes an OSM XML file (Osmosis --write-xml); the file name is recorded as an output of the run.
    /// </summary>
    public class WriteXmlCommand : IInputStreamCommand
    {
        private readonly string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteXmlCommand"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public WriteXmlCommand(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            this.fileName = fileName;
        }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
        }

        /// <summary>
        /// Renders the command line.
        /// </summary>
        /// <param name="osmosisClient">The osmosis client.</param>
        public void RenderCommandLine(IOsmosisClient osmosisClient)
        {
            osmosisClient.AddCommandLineArgument("--write-xml");
            osmosisClient.AddCommandLineArgument(string.Format(CultureInfo.InvariantCulture, "file={0}", this.fileName));
            // rendering the command line again must not list the file twice
            if (!osmosisClient.OutputFileNames.Contains(this.fileName))
            {
                osmosisClient.OutputFileNames.Add(this.fileName);
            }
        }
    }
}
