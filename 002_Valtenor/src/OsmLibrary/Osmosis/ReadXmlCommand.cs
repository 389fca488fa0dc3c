namespace Valtenor.OsmLibrary.Osmosis
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Reads an OSM XML file (Osmosis --read-xml).
    /// </summary>
    public class ReadXmlCommand : IOutputStreamCommand
    {
        private readonly string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadXmlCommand"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public ReadXmlCommand(string fileName)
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
            osmosisClient.AddCommandLineArgument("--read-xml");
            osmosisClient.AddCommandLineArgument(string.Format(CultureInfo.InvariantCulture, "file={0}", this.fileName));
        }
    }
}
