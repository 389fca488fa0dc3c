/*
 * Bulk insert session handed out by OsmXmlFileDataMiner: it passes each way on to the miner's
 * OnWayFound and discards bounding boxes, nodes, notes and relations.
 */
using System;
using Valtenor.Geometry;

namespace Valtenor.OsmLibrary.DataMining
{
    public class OsmXmlFileDataMinerBulkInsertSession : IOsmDataBulkInsertSession
    {
        private readonly OsmXmlFileDataMiner dataMiner;

        private bool disposed;

        public OsmXmlFileDataMinerBulkInsertSession(OsmXmlFileDataMiner dataMiner)
        {
            this.dataMiner = dataMiner;
        }

        public void AddBoundingBox(OsmBoundingBox box)
        {
        }

        public void AddNode(OsmNode node)
        {
        }

        public void AddNote(string noteType, string note)
        {
        }

        public void AddRelation(OsmRelation relation)
        {
        }

        /// <summary>
        /// Filtering happens in the miner, not here, so every way reaches OnWayFound.
        /// </summary>
        public void AddWay(OsmWay way)
        {
            dataMiner.OnWayFound(way);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The session holds no resources of its own, so disposing only sets the flag and leaves
        /// the miner alive.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {

                this.disposed = true;
            }
        }

        #endregion

    }
}
