namespace Valtenor.OsmLibrary.Osmosis
{
    /// <summary>
    /// Writes an OSM XML file (Osmosis --write-xml); the file name is recorded as an output of the run.
    /// </summary>
    public class WriteXmlCommand : XmlFileCommand, IInputStreamCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WriteXmlCommand"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public WriteXmlCommand(string fileName)
            : base(fileName, "--write-xml")
        {
        }

        /// <summary>
        /// Renders the command line.
        /// </summary>
        /// <param name="osmosisClient">The osmosis client.</param>
        public override void RenderCommandLine(IOsmosisClient osmosisClient)
        {
            base.RenderCommandLine(osmosisClient);

            // rendering the command line again must not list the file twice
            if (!osmosisClient.OutputFileNames.Contains(this.FileName))
            {
                osmosisClient.OutputFileNames.Add(this.FileName);
            }
        }
    }
}
