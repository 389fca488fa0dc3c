/*
 * Keeps OpenStreetMap data in an in-memory database loaded from an XML or PBF file and exposes it
 * for querying and rendering. The hasXmlFileSource flag records which loader ran last, so Load and
 * Reload repeat that format and Save refuses data read from PBF. Both loaders assign through the
 * OsmData setter. That setter disposes the previous database, drops the cached query executor and
 * announces the change. Layers for this source come from the layer factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Valtenor;
using Valtenor.Common;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Karta.DataSources;
using Karta.RenderingRules;
using System.Diagnostics.CodeAnalysis;

namespace Karta.DataSources
{
    public class OsmFileMapDataSource : FileBasedMapDataSourceBase, ILoadableFromFile, IQueryable
    {
        bool disposed;

        readonly IFileSystem fileSystem;
        readonly IMapDataLayerFactory layerFactory;

        /// <summary>
        /// Starts true, so Load reads XML until LoadPbfFile has run; each loader resets it for
        /// later Load, Reload and Save calls.
        /// </summary>
        bool hasXmlFileSource = true;

        /// <summary>
        /// Built lazily from osmData and cleared whenever the data is replaced or disposed, so the
        /// next read builds one for the current data.
        /// </summary>
        IFeatureQueryExecutor featureQueryExecutor;

        string fileName;

        IInMemoryOsmDataSource osmData;

        #region Constructors

        public OsmFileMapDataSource(IFileSystem fileSystem, IMapDataSourceFactory mapDataSourceFactory, IMapDataLayerFactory layerFactory)
            : base(mapDataSourceFactory)
        {
            this.fileSystem = fileSystem;
            this.layerFactory = layerFactory;

            // Starts with an empty database, so queries and bounds work before any file is loaded.
            osmData = new InMemoryOsmDatabase();
        }

        #endregion
        
        #region Public Members

        public override BoundingBox BoundingBox
        {
            get
            {
                // Computed from the current data on every read and tagged with SRID 4326; the data
                // object must also implement IOsmDataWithBounds or the cast throws.
                return new BoundingBox(4326, ((IOsmDataWithBounds)osmData).CalculateBounds());
            }
        }

        public override string Description
        {
            get { return "OSM file"; }
        }

        public override string AttributionText
        {
            get
            {
                // Precedence: an explicitly set attribution, then the one carried by the data,
                // then the OpenStreetMap default text.
                if (base.AttributionText != null)
                {
                    return base.AttributionText;
                }

                if (osmData != null)
                {
                    if (osmData.AttributionText != null)
                    {
                        return osmData.AttributionText;
                    }
                }

                return "Map data © OpenStreetMap contributors";
            }

            set
            {
                base.AttributionText = value;
            }
        }

        public IFeatureQueryExecutor FeatureQueryExecutor
        {
            get 
            {
                if (featureQueryExecutor == null)
                {
                    featureQueryExecutor = new FastOsmFeatureQueryExecutor(osmData);
                }
                return featureQueryExecutor; 
            }
        }

        public override string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
            }
        }

        public IInMemoryOsmDataSource OsmData
        {
            get { return osmData; }
            set
            {
                // The previous database is disposed before the new one is stored, so the source
                // takes ownership of whatever it is given.
                DisposeOfOsmData();

                osmData = value;

                featureQueryExecutor = null;
                
                // Raised after the swap so listeners see the new data and an executor cache that
                // will be rebuilt from it.
                InvokeMapDataSourceUpdated();
            }
        }

        #endregion

        public override IMapDataLayer CreateLayer()
        {
            return layerFactory.CreateOsmFileLayer(this);
        }

        public void Load(string fileName, ITaskExecutionContext taskExecutionContext)
        {
            if (hasXmlFileSource)
            {
                LoadXmlFile(fileName, taskExecutionContext);
            }
            else
            {
                LoadPbfFile(fileName, taskExecutionContext);
            }
        }

        public void LoadPbfFile(string fileName, ITaskExecutionContext taskExecutionContext)
        {
            // File name and format flag are set before loading, so they already point at the new
            // file even if the load throws.
            this.fileName = fileName;

            hasXmlFileSource = false;
            OsmData = InMemoryOsmDatabase.FromPbfFile(fileName, fileSystem, taskExecutionContext);
        }

        public void LoadXmlFile(string fileName, ITaskExecutionContext taskExecutionContext)
        {
            this.fileName = fileName;

            hasXmlFileSource = true;
            OsmData = InMemoryOsmDatabase.FromXmlFile(fileName, fileSystem, taskExecutionContext);
        }

        public override void Reload(ITaskExecutionContext taskExecutionContext)
        {
            // Without a saved file there is nothing to reload from.
            if (!IsSaved)
            {
                throw new InvalidOperationException("The OSM source is not tied to a file and so cannot be reloaded.");
            }

            taskExecutionContext.Write("Reloading OSM file {0}", fileName);

            // Reuses the format flag set by the last load.
            Load(fileName, taskExecutionContext);
        }

        public override void Save(string destinationFileName, IList<string> generatedFiles)
        {
            // Only XML output exists, so data read from PBF is rejected before anything is
            // written.
            if (!hasXmlFileSource)
            {
                throw new NotSupportedException("Saving in OSM PBF format is currently not supported.");
            }

            OsmXmlWriter osmDataWriter = new OsmXmlWriter();
            osmDataWriter.Write(destinationFileName, fileSystem, osmData);

            // After the write the source points at the new file, so a later Reload reads it.
            this.fileName = destinationFileName;

            if (generatedFiles != null)
            {
                generatedFiles.Add(destinationFileName);
            }

            InvokeSavedEvent();
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DisposeOfOsmData();
                }
            }
            disposed = true;
        }

        #endregion

        /// <summary>
        /// A second call finds osmData null and only clears the executor again.
        /// </summary>
        void DisposeOfOsmData()
        {
            if (osmData != null)
            {
                osmData.Dispose();
                osmData = null;
            }

            featureQueryExecutor = null;
        }
    }
}
