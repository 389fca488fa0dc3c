/*
 * Mines an OSM XML file for ways that match a filter, collecting them in an in-memory database.
 * ExecuteTask runs an OsmXmlReader over the file twice, passing this object as the storage target.
 * The reader's bulk insert sessions forward each way to OnWayFound, which keeps only the ways
 * accepted by the settings' ways filter. ExecuteTask creates both the results database and the
 * reader, and Dispose releases them, so AttributionText works only after ExecuteTask has run.
 */
using System;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;

namespace Valtenor.OsmLibrary.DataMining
{
    public class OsmXmlFileDataMiner : TaskBase, IOsmDataMiner
    {
        private bool disposed;

        private string osmFileName;

        private IOsmReader reader;

        private OsmDataMiningSettings settings;

        private IFileSystem fileSystem;

        private InMemoryOsmDatabase osmResults;

        public OsmXmlFileDataMiner(string osmFileName, IFileSystem fileSystem, OsmDataMiningSettings settings)
        {
            this.osmFileName = osmFileName;
            this.fileSystem = fileSystem;
            this.settings = settings;
        }

        public string OsmFileName
        {
            get
            {
                return this.osmFileName;
            }
            set
            {
                this.osmFileName = value;
            }
        }

        public OsmDataMiningSettings Settings
        {
            get
            {
                return this.settings;
            }
            set
            {
                this.settings = value;
            }
        }

        public override TaskType TaskType
        {
            get { return TaskType.TimeConsuming; }
        }

        public override string Title
        {
            get { return "Mining OSM XML File"; }
        }

        public string AttributionText
        {
            get
            {
                return osmResults.AttributionText;
            }
            set
            {
                osmResults.AttributionText = value;
            }
        }

        public override bool RequiresUserInput()
        {
            return false;
        }

        public override void ExecuteTask(ITaskExecutionContext context)
        {
            // Each run starts from an empty database, so ways from an earlier run are not carried
            // over.
            this.osmResults = new InMemoryOsmDatabase();

            // First pass: nodes and relations are skipped, so only ways reach the session, and
            // neither created-by tags nor extended data are loaded.
            OsmReaderSettings osmReaderSettings = new OsmReaderSettings();
            osmReaderSettings.IgnoreCreatedByTags = true;
            osmReaderSettings.LoadExtendedData = false;
            osmReaderSettings.SkipNodes = true;
            osmReaderSettings.SkipRelations = true;

            reader = new OsmXmlReader(osmReaderSettings);
            reader.TaskExecutionContext = context;
            reader.Read(this.osmFileName, this.fileSystem, this);

            // The second pass reads the same file with the same settings object: nodes are read,
            // ways are skipped and relations stay skipped.
            osmReaderSettings.SkipNodes = false;
            osmReaderSettings.SkipWays = true;
            reader.Read(this.osmFileName, this.fileSystem, this);
        }

        public void OnWayFound(OsmWay way)
        {
            // Ways that fail the filter are dropped, and the spatial evaluation context from the
            // settings is passed along for any spatial conditions.
            if (this.settings.WaysFilter.IsMatch(way, this.settings.SpatialConditionEvaluationContext))
            {
                osmResults.AddWay(way);
            }
        }

        #region IOsmDataStorage interface

        /// <summary>
        /// Every call returns a fresh session tied to this miner, and the threadSafe flag is not
        /// used.
        /// </summary>
        public IOsmDataBulkInsertSession StartBulkInsertSession(bool threadSafe)
        {
            return new OsmXmlFileDataMinerBulkInsertSession(this);
        }

        public void EndBulkInsertSession()
        {
        }

        #endregion

        #region IDisposable interface

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Either field may be null if ExecuteTask never ran, and the disposed flag makes repeated
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.reader != null)
                    {
                        this.reader.Dispose();
                    }

                    if (this.osmResults != null)
                    {
                        this.osmResults.Dispose();
                    }
                }
                this.disposed = true;
            }
        }

        #endregion

    }
}
