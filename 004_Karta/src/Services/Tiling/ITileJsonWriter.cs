/*
 * Writes tile JSON, built from the generation settings, to a stream that the caller supplies.
 */
using System.IO;

namespace Karta.Services.Tiling {
    public interface ITileJsonWriter {
        void WriteTileJson(Stream outputStream, TileGenerationSettings settings);
    }
}
