namespace Valtenor.OsmLibrary
{
    using System;
    using System.IO;
    using Valtenor.Common.FileSystem;
    using Valtenor.Common.Tasks;

    /// <summary>
    /// Reader of an OSM file format into an <see cref="IOsmDataStorage"/>.
    /// </summary>
    public interface IOsmReader : IDisposable
    {
        /// <summary>
        /// Sets the execution context used for cancelling and reporting; may be <c>null</c>.
        /// </summary>
        ITaskExecutionContext TaskExecutionContext { set; }

        /// <summary>
        /// Reads the file into the storage.
        /// </summary>
        /// <param name="osmFileName">The file name.</param>
        /// <param name="fileSystem">The file system.</param>
        /// <param name="osmDataStorage">The storage receiving the data.</param>
        void Read(string osmFileName, IFileSystem fileSystem, IOsmDataStorage osmDataStorage);

        /// <summary>
        /// Reads the stream into the storage.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="osmDataStorage">The storage receiving the data.</param>
        void Read(Stream stream, IOsmDataStorage osmDataStorage);
    }
}
