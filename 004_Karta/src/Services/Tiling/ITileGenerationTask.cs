/*
 * A disposable task that is set up through its properties. The filter delegate takes five unnamed
 * ints, so their order is a convention shared by whoever sets it and whoever calls it.
 */
using System;
using Valtenor.Common.Tasks;

namespace Karta.Services.Tiling {
    public interface ITileGenerationTask: ITask, IDisposable {
        IMap SourceMap { get; set; }

        TileGenerationSettings Settings { get; set; }

        int TilesHorizontal { get; set; }

        int TilesVertical { get; set; }

        Func<int, int, int, int, int, bool> TileGenerationFilter { get; set; }
    }
}
