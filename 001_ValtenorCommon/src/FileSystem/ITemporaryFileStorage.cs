namespace Valtenor.Common.FileSystem
{
    /// <summary>
    /// Hands out paths for temporary files, which are deleted when the storage is disposed.
    /// </summary>
    public interface ITemporaryFileStorage
    {
        /// <summary>
        /// Gets the directory the temporary files are kept in.
        /// </summary>
        string StorageDirectory { get; }

        /// <summary>
        /// Returns the path of a new, not yet existing temporary file.
        /// </summary>
        /// <param name="extension">The file extension (with or without the dot), or null for none.</param>
        /// <returns>The full path.</returns>
        string CreateTemporaryFileName(string extension);
    }
}
