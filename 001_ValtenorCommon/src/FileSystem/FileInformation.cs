namespace Valtenor.Common.FileSystem
{
    using System;
    using System.IO;

    /// <summary>
    /// <see cref="IFileInformation"/> read from a file on disk.
    /// </summary>
    public class FileInformation : IFileInformation
    {
        private readonly FileInfo fileInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileInformation"/> class.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        public FileInformation(string fileName)
        {
            this.fileInfo = new FileInfo(fileName);
        }

        /// <summary>
        /// Gets the time the file was last written to (local time).
        /// </summary>
        public DateTime LastWriteTime
        {
            get { return this.fileInfo.LastWriteTime; }
        }
    }
}
