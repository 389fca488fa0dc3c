using System;

namespace Valtenor.OsmLibrary.DataMining
{
    /// <summary>
    /// A task that reads OSM data and keeps only what it mines out of it.
    /// </summary>
    public interface IOsmDataMiner : IOsmDataStorage, IDisposable
    {
    }
}
