/*
 * A map source that creates layers for itself, signals updates by an event, and can be released.
 */
using System;

namespace Karta
{
    public interface IMapDataSource : IMapSource, IDisposable
    {
        #region Events

        event EventHandler<MapDataSourceEventArgs> MapDataSourceUpdated;

        #endregion

        #region Functions

        IMapDataLayer CreateLayer();

        void ReleaseMapDataSource();

        #endregion
    }
}
