namespace Valtenor.OsmLibrary
{
    using System;
    using System.IO;
    using log4net;
    using Valtenor.Common.FileSystem;
    using Valtenor.Common.Tasks;

    /// <summary>
    /// What the OSM readers of each file format share: the settings, the task execution context,
    /// opening the file and the bulk insert session around the reading.
    /// </summary>
    public abstract class OsmReaderBase : IOsmReader
    {
        private readonly string formatName;
        private OsmReaderSettings settings = new OsmReaderSettings();
        private ITaskExecutionContext taskExecutionContext;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmReaderBase"/> class.
        /// </summary>
        /// <param name="formatName">The file format's name as logged, e.g. "XML".</param>
        protected OsmReaderBase(string formatName)
        {
            this.formatName = formatName;
        }

        /// <summary>
        /// Gets or sets the reader settings. <c>null</c> means the defaults.
        /// </summary>
        public OsmReaderSettings Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        /// <inheritdoc />
        public ITaskExecutionContext TaskExecutionContext
        {
            get { return this.taskExecutionContext; }
            set { this.taskExecutionContext = value; }
        }

        /// <inheritdoc />
        public void Read(string osmFileName, IFileSystem fileSystem, IOsmDataStorage osmDataStorage)
        {
            ILog log = LogManager.GetLogger(this.GetType());
            if (log.IsInfoEnabled)
            {
                log.InfoFormat("Reading OSM {0} file '{1}'", this.formatName, osmFileName);
            }

            using (Stream stream = fileSystem.OpenFileToRead(osmFileName))
            {
                this.Read(stream, osmDataStorage);
            }
        }

        /// <inheritdoc />
        public void Read(Stream stream, IOsmDataStorage osmDataStorage)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (osmDataStorage == null)
            {
                throw new ArgumentNullException("osmDataStorage");
            }

            OsmReaderSettings readerSettings = this.settings ?? new OsmReaderSettings();
            IOsmDataBulkInsertSession session = osmDataStorage.StartBulkInsertSession(false);
            try
            {
                this.ReadIntoSession(stream, session, readerSettings);
            }
            finally
            {
                session.Dispose();
                osmDataStorage.EndBulkInsertSession();
            }
        }

        /// <summary>
        /// Disposes the reader.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reads the data of the stream into the bulk insert session.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="session">The bulk insert session, disposed and ended by the caller.</param>
        /// <param name="readerSettings">The settings in force.</param>
        protected abstract void ReadIntoSession(Stream stream, IOsmDataBulkInsertSession session, OsmReaderSettings readerSettings);

        /// <summary>
        /// Marks the reader as disposed; it holds no resources between reads.
        /// </summary>
        /// <param name="disposing">True if releasing managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }

        /// <summary>
        /// Stops the reading when the task is to be aborted (and cancellation allowed), else reports
        /// how far the stream is read, when its length is known.
        /// </summary>
        /// <param name="stream">The stream being read.</param>
        /// <param name="allowCancellation">Whether the reading may be aborted.</param>
        protected void CheckAbortAndReportProgress(Stream stream, bool allowCancellation)
        {
            if (this.taskExecutionContext == null)
            {
                return;
            }

            if (allowCancellation && this.taskExecutionContext.ShouldAbort)
            {
                throw new TaskAbortedException();
            }

            if (stream.CanSeek && stream.Length > 0)
            {
                this.taskExecutionContext.ReportProgress((int)(stream.Position * 100 / stream.Length));
            }
        }
    }
}
