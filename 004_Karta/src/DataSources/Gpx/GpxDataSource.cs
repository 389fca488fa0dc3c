/*
 * Exposes a loaded GPX file as a map data source. It reports the file's bounds, creates its layer
 * through the layer factory, answers feature queries through a lazily built query executor, and
 * reloads or saves the file. Reload replaces the held GpxFile and drops the executor, so the next
 * query runs against the new data.
 */
using System.Collections.Generic;

using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.GpsLibrary.Gpx;
using Valtenor.OsmLibrary.Features;

namespace Karta.DataSources.Gpx
{
    public class GpxDataSource : FileBasedMapDataSourceBase, IQueryable
    {
        private bool disposed;
        private GpxFeatureQueryExecutor featureQueryExecutor;
        private GpxFile gpxFile;
        private readonly IMapDataLayerFactory layerFactory;

        public GpxDataSource(GpxFile gpxFile, IMapDataSourceFactory mapDataSourceFactory, IMapDataLayerFactory layerFactory)
            : base (mapDataSourceFactory)
        {
            this.gpxFile = gpxFile;
            this.layerFactory = layerFactory;
        }

        public override BoundingBox BoundingBox
        {
            get
            {
                // Statistics are recomputed from the file on every read, and the bounds are tagged
                // with SRID 4326.
                var statistics = this.gpxFile.CalculateStatistics ();
                return new BoundingBox (4326, statistics.Bounds);
            }
        }

        public IFeatureQueryExecutor FeatureQueryExecutor
        {
            get {
                // Built on first use and kept until Reload clears it, so the layer and all queries
                // share one executor per loaded file.
                if (featureQueryExecutor == null) {
                    featureQueryExecutor = new GpxFeatureQueryExecutor (gpxFile);
                }
                return featureQueryExecutor;
            }
        }

        public override string Description
        {
            get { return "GPX file"; }
        }

        public override string FileName
        {
            get { return gpxFile.FileName; }
            set { gpxFile.FileName = value; }
        }

        public GpxFile GpxFile
        {
            get { return gpxFile; }
        }

        public override IMapDataLayer CreateLayer ()
        {
            return layerFactory.CreateGpxLayer (this);
        }

        public override void Reload (ITaskExecutionContext taskExecutionContext)
        {
            // Throws before touching the current data, so a failed check leaves the held file and
            // executor unchanged.
            if (!IsSaved) {
                throw new System.InvalidOperationException ("The GPX source is not tied to a file and so cannot be reloaded.");
            }
            gpxFile = GpxFile.Load (FileName);
            featureQueryExecutor = null;
            InvokeMapDataSourceUpdated ();
        }

        public override void Save (string destinationFileName, IList<string> generatedFiles)
        {
            gpxFile.Save (destinationFileName);
            // A null list means the caller does not collect output paths; otherwise the single
            // written file is appended.
            if (generatedFiles != null) {
                generatedFiles.Add (destinationFileName);
            }
            InvokeSavedEvent ();
        }

        protected override void Dispose (bool disposing)
        {
            if (!disposed) {
                disposed = true;
            }
        }
    }
}
