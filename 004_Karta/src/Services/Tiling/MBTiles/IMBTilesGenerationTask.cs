/*
 * Has the same settable members as ITileGenerationTask but is declared separately, so the two task
 * kinds share no interface beyond ITask and IDisposable.
 */
using System;
using Valtenor.Common.Tasks;

namespace Karta.Services.Tiling.MBTiles {
    public interface IMBTilesGenerationTask: ITask, IDisposable {
        IMap SourceMap { get; set; }

        TileGenerationSettings Settings { get; set; }

        int TilesHorizontal { get; set; }

        int TilesVertical { get; set; }

        Func<int, int, int, int, int, bool> TileGenerationFilter { get; set; }
    }
}
