namespace Valtenor.OsmLibrary.Osmosis
{
    using System;
    using System.Globalization;

    /// <summary>
    /// An Osmosis task on an OSM XML file: the task's name followed by "file=" and the file name.
    /// </summary>
    public abstract class XmlFileCommand
    {
        private readonly string fileName;
        private readonly string taskArgument;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlFileCommand"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="taskArgument">The task's argument, e.g. "--read-xml".</param>
        protected XmlFileCommand(string fileName, string taskArgument)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            this.fileName = fileName;
            this.taskArgument = taskArgument;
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
        public virtual void RenderCommandLine(IOsmosisClient osmosisClient)
        {
            osmosisClient.AddCommandLineArgument(this.taskArgument);
            osmosisClient.AddCommandLineArgument(string.Format(CultureInfo.InvariantCulture, "file={0}", this.fileName));
        }
    }
}
