/*
 * Bulk-inserts tiles into the tiles table of an MBTiles file over one database connection per
 * session. The connection is opened on the first AddTiles call and reused for later calls.
 * AddTiles passes DBBulkProcessor.BulkInsert a SELECT over the tile columns, a parameterised
 * INSERT, and a callback that turns each tile into a data-table row. Dispose closes the connection
 * if one was opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Valtenor.Rdbms;

namespace Karta.Services.Tiling.MBTiles
{
    public class MBTilesFileSession : IMBTilesFileSession
    {
        private bool disposed;
        private readonly MBTilesFile file;
        /// <summary>
        /// Stays null until AddTiles runs, so a session that never adds tiles opens no connection.
        /// </summary>
        private IDbConnection dbConnection;

        public MBTilesFileSession(MBTilesFile file)
        {
            this.file = file;
        }

        public void AddTiles(IEnumerable<MBTile> tiles)
        {
            EnsureConnectionIsOpen();

            const string SqlToGetSingleRow = @"SELECT zoom_level, tile_column, tile_row, tile_data FROM tiles";
            const string SqlToInsertRow = @"INSERT INTO tiles (zoom_level, tile_column, tile_row, tile_data) VALUES (@param1, @param2, @param3, @param4)";

            DBBulkProcessor.BulkInsert(
                SqliteHelper.SqliteProviderFactory, dbConnection,
                SqlToGetSingleRow, SqlToInsertRow,
                dt =>
                {
                    foreach (var tile in tiles)
                    {
                        var row = dt.NewRow();
                        int index = 0;
                        // Columns are filled by position, so this order must match the column
                        // order of both SQL statements: zoom, X as tile_column, Y as tile_row,
                        // then the data.
                        row[index++] = tile.Zoom;
                        row[index++] = tile.X;
                        row[index++] = tile.Y;
                        row[index++] = tile.TileData;
                        dt.Rows.Add(row);
                    }
                });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The disposed flag turns repeated Dispose calls into no-ops, and the connection
                // is closed only on the explicit Dispose path.
                if (disposing && dbConnection != null)
                {
                    dbConnection.Close();
                }
                disposed = true;
            }
        }

        private void EnsureConnectionIsOpen()
        {
            if (dbConnection == null)
            {
                dbConnection = file.OpenConnection();
            }
        }
    }
}
