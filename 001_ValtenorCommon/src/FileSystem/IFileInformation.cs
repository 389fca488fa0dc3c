namespace Valtenor.Common.FileSystem
{
    using System;

    /// <summary>
    /// Information about a file on disk.
    /// </summary>
    public interface IFileInformation
    {
        /// <summary>
        /// Gets the time the file was last written to (local time).
        /// </summary>
        DateTime LastWriteTime { get; }
    }
}
