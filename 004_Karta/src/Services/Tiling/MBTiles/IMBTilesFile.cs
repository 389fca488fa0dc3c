/*
 * Represents one MBTiles file, supporting schema creation, deletion, metadata read and write, and
 * raw tile lookup by zoom, x and y. It also opens sessions for adding tiles.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.Services.Tiling.MBTiles {
    public interface IMBTilesFile {
        string FileName { get; }

        void CreateSchema();

        void Delete();

        void FillMetadata(MBTilesMetadata metadata);

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        MBTilesMetadata GetMetadata();

        byte[] GetTileRawData(int zoom, int x, int y);

        IMBTilesFileSession OpenSession();
    }
}
