namespace Valtenor.Common.FileSystem
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using log4net;

    /// <summary>
    /// <see cref="ITemporaryFileStorage"/> in a directory of its own under the system temporary directory;
    /// disposing the storage deletes the directory with everything in it.
    /// </summary>
    public class TemporaryFileStorage : ITemporaryFileStorage, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TemporaryFileStorage));
        private readonly string storageDirectory;
        private readonly object syncRoot = new object();
        private bool directoryCreated;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryFileStorage"/> class.
        /// </summary>
        public TemporaryFileStorage()
        {
            // The process id and a GUID keep two running instances apart.
            this.storageDirectory = Path.Combine(
                Path.GetTempPath(),
                string.Format(CultureInfo.InvariantCulture, "Valtenor-{0}-{1:N}", Process.GetCurrentProcess().Id, Guid.NewGuid()));
        }

        /// <inheritdoc/>
        public string StorageDirectory
        {
            get { return this.storageDirectory; }
        }

        /// <inheritdoc/>
        public string CreateTemporaryFileName(string extension)
        {
            lock (this.syncRoot)
            {
                if (!this.directoryCreated)
                {
                    Directory.CreateDirectory(this.storageDirectory);
                    this.directoryCreated = true;
                }
            }

            string fileName = Guid.NewGuid().ToString("N");
            if (!string.IsNullOrEmpty(extension))
            {
                fileName += extension.StartsWith(".", StringComparison.Ordinal) ? extension : "." + extension;
            }

            return Path.Combine(this.storageDirectory, fileName);
        }

        /// <summary>
        /// Deletes the storage directory and all the temporary files.
        /// </summary>
        public void Dispose()
        {
            lock (this.syncRoot)
            {
                if (!this.directoryCreated)
                {
                    return;
                }

                try
                {
                    Directory.Delete(this.storageDirectory, true);
                    this.directoryCreated = false;
                }
                catch (IOException ex)
                {
                    log.Warn(string.Format(CultureInfo.InvariantCulture, "Could not delete temporary directory '{0}'.", this.storageDirectory), ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    log.Warn(string.Format(CultureInfo.InvariantCulture, "Could not delete temporary directory '{0}'.", this.storageDirectory), ex);
                }
            }
        }
    }
}
