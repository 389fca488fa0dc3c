/*
 * A disposable session whose AddTiles method accepts any enumerable of tiles.
 */
using System;
using System.Collections.Generic;

namespace Karta.Services.Tiling.MBTiles {
    public interface IMBTilesFileSession: IDisposable {
        void AddTiles(IEnumerable<MBTile> tiles);
    }
}
