using System;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;

namespace Karta.DataSources
{
    /// <summary>
    /// Common part of map data sources: attribution, the update event and the release of the
    /// source through the factory that made it.
    /// </summary>
    public abstract class MapDataSourceBase : IMapDataSource
    {
        private readonly IMapDataSourceFactory mapDataSourceFactory;
        private string attributionText;

        protected MapDataSourceBase(IMapDataSourceFactory mapDataSourceFactory)
        {
            this.mapDataSourceFactory = mapDataSourceFactory;
        }

        public event EventHandler<MapDataSourceEventArgs> MapDataSourceUpdated;

        public abstract BoundingBox BoundingBox { get; }

        public virtual string AttributionText
        {
            get { return this.attributionText; }
            set { this.attributionText = value; }
        }

        public abstract string Description { get; }

        public abstract bool IsReloadable { get; }

        public abstract IMapDataLayer CreateLayer();

        public abstract void Reload(ITaskExecutionContext taskExecutionContext);

        /// <summary>
        /// Called by the layer owning this source: a source made by the factory is handed back to
        /// it (which disposes it), one made directly is disposed.
        /// </summary>
        public void ReleaseMapDataSource()
        {
            if (this.mapDataSourceFactory != null)
            {
                this.mapDataSourceFactory.Destroy(this);
            }
            else
            {
                this.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);

        protected void InvokeMapDataSourceUpdated()
        {
            EventHandler<MapDataSourceEventArgs> handler = this.MapDataSourceUpdated;
            if (handler != null)
            {
                handler(this, new MapDataSourceEventArgs(this));
            }
        }
    }
}
