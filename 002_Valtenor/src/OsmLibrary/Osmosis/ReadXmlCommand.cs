namespace Valtenor.OsmLibrary.Osmosis
{
    /// <summary>
    /// Reads an OSM XML file (Osmosis --read-xml).
    /// </summary>
    public class ReadXmlCommand : XmlFileCommand, IOutputStreamCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadXmlCommand"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public ReadXmlCommand(string fileName)
            : base(fileName, "--read-xml")
        {
        }
    }
}
