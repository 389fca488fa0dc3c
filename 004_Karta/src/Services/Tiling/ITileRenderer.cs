/*
 * RenderTilesBitmap takes no map, so the map reaches the renderer only through
 * PrepareForRendering. CleanUpAfterRendering closes that sequence, and the renderer itself is
 * disposable.
 */
using System;
using Valtenor.Imaging;

namespace Karta.Services.Tiling {
    public interface ITileRenderer: IDisposable {
        int TilesHorizontal { get; set; }

        int TilesVertical { get; set; }

        int SubpixelPrecision { get; set; }

        int Resolution { get; set; }

        void PrepareForRendering(IMap map);

        IBitmap RenderTilesBitmap(string tileId, double centerX, double centerY, double mapZoomFactor);

        void CleanUpAfterRendering();
    }
}
