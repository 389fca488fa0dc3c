namespace Valtenor.Common.Caching
{
    using System;
    using System.Globalization;
    using System.IO;
    using log4net;
    using Valtenor.Common.FileSystem;

    /// <summary>
    /// <see cref="IDiskCache"/> in a folder; a cached file expires when it is older (by its last write time)
    /// than the cache's maximum age.
    /// </summary>
    public class DiskCache : IDiskCache
    {
        /// <summary>
        /// The name of the cache folder under the application directory.
        /// </summary>
        public const string DefaultCacheDirectoryName = "Cache";

        private static readonly ILog log = LogManager.GetLogger(typeof(DiskCache));

        /// <summary>
        /// How long files of the application's cache stay valid.
        /// </summary>
        private static readonly TimeSpan defaultMaxAge = TimeSpan.FromDays(30);

        private readonly string cacheRootDirectory;
        private readonly TimeSpan maxAge;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiskCache"/> class for the application's cache folder
        /// ("Cache" under the application directory).
        /// </summary>
        /// <param name="applicationInfo">The application info.</param>
        public DiskCache(IApplicationInfo applicationInfo)
            : this(applicationInfo.GetAppDirectoryPath(DefaultCacheDirectoryName), defaultMaxAge)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiskCache"/> class.
        /// </summary>
        /// <param name="cacheRootDirectory">The cache folder.</param>
        /// <param name="maxAge">How long cached files stay valid.</param>
        public DiskCache(string cacheRootDirectory, TimeSpan maxAge)
        {
            this.cacheRootDirectory = Path.GetFullPath(cacheRootDirectory);
            this.maxAge = maxAge;
        }

        /// <summary>
        /// Gets the cache folder.
        /// </summary>
        public string CacheRootDirectory
        {
            get { return this.cacheRootDirectory; }
        }

        /// <inheritdoc/>
        public string GetFullFilePath(string relativePath)
        {
            return Path.Combine(this.cacheRootDirectory, relativePath);
        }

        /// <inheritdoc/>
        public bool IsCached(string relativePath)
        {
            string fullPath = this.GetFullFilePath(relativePath);
            if (!File.Exists(fullPath))
            {
                return false;
            }

            TimeSpan age = DateTime.UtcNow - File.GetLastWriteTimeUtc(fullPath);
            if (age > this.maxAge)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(CultureInfo.InvariantCulture, "Cached file '{0}' has expired (age {1}).", fullPath, age);
                }

                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public void ClearCacheDirectory(string relativeDirectoryPath)
        {
            string fullPath = this.GetFullFilePath(relativeDirectoryPath);
            if (Directory.Exists(fullPath))
            {
                log.InfoFormat(CultureInfo.InvariantCulture, "Clearing cache directory '{0}'.", fullPath);
                Directory.Delete(fullPath, true);
            }
        }

        /// <inheritdoc/>
        public void EnsureDirectoryPathExists(string relativePath, bool isFilePath)
        {
            string fullPath = this.GetFullFilePath(relativePath);
            string directory = isFilePath ? Path.GetDirectoryName(fullPath) : fullPath;
            Directory.CreateDirectory(directory);
        }
    }
}
