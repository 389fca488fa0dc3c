namespace Valtenor.Common.Caching
{
    /// <summary>
    /// A folder on disk holding cached files; paths are given relative to the cache root.
    /// </summary>
    public interface IDiskCache
    {
        /// <summary>
        /// Gives the full path of a file in the cache.
        /// </summary>
        /// <param name="relativePath">The path relative to the cache root.</param>
        /// <returns>The full path.</returns>
        string GetFullFilePath(string relativePath);

        /// <summary>
        /// Tells whether the file is in the cache and has not expired.
        /// </summary>
        /// <param name="relativePath">The path relative to the cache root.</param>
        /// <returns><c>true</c> if cached.</returns>
        bool IsCached(string relativePath);

        /// <summary>
        /// Deletes a directory of the cache with all its contents.
        /// </summary>
        /// <param name="relativeDirectoryPath">The directory path relative to the cache root.</param>
        void ClearCacheDirectory(string relativeDirectoryPath);

        /// <summary>
        /// Creates the directory for a path in the cache if it does not exist.
        /// </summary>
        /// <param name="relativePath">The path relative to the cache root.</param>
        /// <param name="isFilePath">If <c>true</c>, the path names a file and its parent directory is created;
        /// otherwise the path itself is the directory.</param>
        void EnsureDirectoryPathExists(string relativePath, bool isFilePath);
    }
}
