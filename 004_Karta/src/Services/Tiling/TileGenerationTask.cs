/*
 * Renders a map into tiles for each zoom level in a range and saves them, then writes a tiles.json
 * file into the storage root. Each render covers a block of up to TilesHorizontal by TilesVertical
 * tiles. ExecuteTask stores the context and runs GenerateTiles, which resets the file set, copies
 * the source map, prepares the renderer, loops over zoom levels and cleans up the renderer in a
 * finally block. For each level the rendering bounds become a first and last tile coordinate,
 * which are optionally shrunk to drop partial tiles, clamped to the grid and walked block by
 * block. The fields zoomLevel, tileX, tileY and lastTileCoords carry the current position to the
 * helper methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Imaging.Algorithms.Resampling;
using Karta.DataSources.WebMaps;
using Karta.Scripting.Parameters;

namespace Karta.Services.Tiling
{
    public class TileGenerationTask : KartaTaskBase, ITileGenerationTask, IDisposable
    {
        /// <summary>
        /// Copy of SourceMap made by PrepareMap and owned by this task; it is released in Dispose,
        /// not when generation ends.
        /// </summary>
        private IMap actualMap;
        private ITaskExecutionContext context;
        private bool disposed;
        /// <summary>
        /// Used only when SubpixelPrecision is above 1 and the renderer returned a GdiBitmap.
        /// </summary>
        private IBitmapResamplingAlgorithm downsamplingAlgorithm = new SuperSampling();
        private TileGenerationSettings settings;
        private readonly ITileRenderer tileRenderer;
        private readonly ITileBitmapsSaver tileSaver;
        private readonly FileSetScriptingParameter fileSetScriptingParameter;
        private readonly ITileJsonWriter tileJsonWriter;
        private readonly IFileSystem fileSystem;
        private readonly ITimeService timeService;
        /// <summary>
        /// Default block size of 3 by 3 tiles per render; these values are also given to the
        /// renderer and to the saver.
        /// </summary>
        private int tilesHorizontal = 3;
        private int tilesVertical = 3;
        /// <summary>
        /// Per-level iteration state read by ConstructTileId and SaveTiles; these fields are only
        /// meaningful while GenerateTilesForZoomLevel runs.
        /// </summary>
        private Point2<int> firstTileCoords;
        private Point2<int> lastTileCoords;
        private int tileX;
        private int tileY;
        private int zoomLevel;

        /// <summary>
        /// Receives zoom, tileX, tileY and the trimmed block width and height; when it is set and
        /// returns false, the block is neither rendered nor counted.
        /// </summary>
        private Func<int, int, int, int, int, bool> tileGenerationFilter;

        public TileGenerationTask(
            ITileRenderer tileRenderer,
            ITileBitmapsSaver tileSaver, FileSetScriptingParameter fileSetScriptingParameter,
            ITileJsonWriter tileJsonWriter, IFileSystem fileSystem, ITimeService timeService)
        {
            this.tileRenderer = tileRenderer;
            this.tileSaver = tileSaver;
            this.fileSetScriptingParameter = fileSetScriptingParameter;
            this.tileJsonWriter = tileJsonWriter;
            this.fileSystem = fileSystem;
            this.timeService = timeService;
        }

        public override TaskType TaskType => TaskType.LongLastingProcess;

        public override string Title => "Generating Tiles";

        public IMap SourceMap { get; set; }

        public TileGenerationSettings Settings
        {
            get => settings;
            set => settings = value;
        }

        public int TilesHorizontal
        {
            get => tilesHorizontal;
            set => tilesHorizontal = value;
        }

        public int TilesVertical
        {
            get => tilesVertical;
            set => tilesVertical = value;
        }

        public Func<int, int, int, int, int, bool> TileGenerationFilter
        {
            get => tileGenerationFilter;
            set => tileGenerationFilter = value;
        }

        public override bool RequiresUserInput() => false;

        public override void ExecuteTask(ITaskExecutionContext context)
        {
            // Kept in a field because GenerateTiles and its helpers write messages and check
            // ShouldAbort through it.
            this.context = context;
            GenerateTiles();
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
                if (disposing && actualMap != null)
                {
                    actualMap.Dispose();
                    actualMap = null;
                }
                disposed = true;
            }
        }

        private void GenerateTiles()
        {
            context.Write("Started generating tiles into directory {0}", settings.TileStorageRootDirectory);
            // The file set is emptied and rebased on the storage root before any tiles are saved.
            fileSetScriptingParameter.FileSet.ClearList();
            fileSetScriptingParameter.FileSet.BaseDir = settings.TileStorageRootDirectory;

            WarnIfWebLayersAreUsed();
            InitializeTileRenderer();
            try
            {
                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                int totalTilesGenerated = 0;
                // zoomLevel is a field rather than a local because the helper methods read it. An
                // abort stops the loop, but tiles.json is still written afterwards.
                for (zoomLevel = settings.MinZoom; zoomLevel <= settings.MaxZoom && !context.ShouldAbort; zoomLevel++)
                {
                    totalTilesGenerated += GenerateTilesForZoomLevel();
                }
                context.Write("Tile generation done, {0} tiles generated in total ({1:N1} tiles/s)", totalTilesGenerated, totalTilesGenerated / sw.Elapsed.TotalSeconds);

                SaveTileJSON();
            }
            finally
            {
                // Renderer cleanup runs even when generation or writing tiles.json throws.
                CleanUpTileRenderer();
            }
        }

        private void WarnIfWebLayersAreUsed()
        {
            if (SourceMap.HasWebLayers(true))
            {
                context.ReportActivity(TaskReportVerbosityLevel.Verbose2, "WARNING: The map uses web sources, so the generation could be very slow!");
            }
        }

        private void InitializeTileRenderer()
        {
            tileRenderer.TilesVertical = tilesVertical;
            tileRenderer.TilesHorizontal = tilesHorizontal;
            tileRenderer.SubpixelPrecision = settings.SubpixelPrecision;
            tileRenderer.Resolution = settings.Resolution;
            PrepareMap();
            tileRenderer.PrepareForRendering(actualMap);
        }

        private void PrepareMap()
        {
            actualMap = SourceMap.CreateCopy();
        }

        private int GenerateTilesForZoomLevel()
        {
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            int maxTile = TilingHelper.MaxTileForZoom(zoomLevel);

            // The top-left corner (MinX, MaxY) gives the first tile and the bottom-right corner
            // (MaxX, MinY) gives the last, so tile Y increases from MaxY towards MinY.
            firstTileCoords = TilingHelper.CalculateTileCoordinatesWgs84(settings.RenderingBounds.MinX, settings.RenderingBounds.MaxY, zoomLevel);
            lastTileCoords = TilingHelper.CalculateTileCoordinatesWgs84(settings.RenderingBounds.MaxX, settings.RenderingBounds.MinY, zoomLevel);

            // if excluding partial tiles, adjust firstTile and lastTile coords
            if (settings.ExcludePartialTiles)
            {
                Bounds2 firstTileBounds = TilingHelper.CalculateTileBoundsWgs84(firstTileCoords.X, firstTileCoords.Y, zoomLevel);
                Bounds2 lastTileBounds = TilingHelper.CalculateTileBoundsWgs84(lastTileCoords.X, lastTileCoords.Y, zoomLevel);
                // An edge tile counts as partial when the bounds edge does not coincide with that
                // tile's edge. For example, if MinX lies inside column 5, column 5 is dropped and
                // the first column becomes 6.
                if (!settings.RenderingBounds.MinX.AlmostEquals(firstTileBounds.MinX))
                {
                    firstTileCoords.X++;
                }
                if (!settings.RenderingBounds.MaxY.AlmostEquals(firstTileBounds.MaxY))
                {
                    firstTileCoords.Y++;
                }
                if (!settings.RenderingBounds.MaxX.AlmostEquals(lastTileBounds.MaxX))
                {
                    lastTileCoords.X--;
                }
                if (!settings.RenderingBounds.MinY.AlmostEquals(lastTileBounds.MinY))
                {
                    lastTileCoords.Y--;
                }
            }
            // Clamps every coordinate into 0 to maxTile - 1. After partial tiles are excluded,
            // first can exceed last along an axis.
            firstTileCoords.X = firstTileCoords.X.MinMax(0, maxTile - 1);
            firstTileCoords.Y = firstTileCoords.Y.MinMax(0, maxTile - 1);
            lastTileCoords.X = lastTileCoords.X.MinMax(0, maxTile - 1);
            lastTileCoords.Y = lastTileCoords.Y.MinMax(0, maxTile - 1);
            // Example: first (10, 20) and last (14, 21) give tilesX 5, tilesY 2 and totalTiles 10.
            int tilesY = lastTileCoords.Y + 1 - firstTileCoords.Y;
            int tilesX = lastTileCoords.X + 1 - firstTileCoords.X;
            int totalTiles = tilesY * tilesX;
            int totalTilesGenerated = 0;
            // Progress is reported roughly every tenth of the level, but no more often than every
            // 1000 tiles; 50,000 tiles gives an interval of 5,000.
            int progressReportEveryXIterations = Math.Max(1000, totalTiles / 10);
            int progressPreviousCheck = 0;

            if (totalTiles > 0)
            {
                context.Write("Generating tiles for zoom level {0} ({1} possible tiles)...", zoomLevel, totalTiles);
            }
            else
            {
                context.Write("Zoom level {0} will be skipped since there are no tiles to be generated.", zoomLevel);
                return totalTilesGenerated;
            }

            // Steps by whole blocks; with X running from 10 to 14 and tilesHorizontal 3, blocks
            // start at columns 10 and 13.
            for (tileY = firstTileCoords.Y; tileY <= lastTileCoords.Y; tileY += tilesVertical)
            {
                for (tileX = firstTileCoords.X; tileX <= lastTileCoords.X; tileX += tilesHorizontal)
                {
                    if (context.ShouldAbort)
                    {
                        return totalTilesGenerated;
                    }

                    // Trims the block to the grid edge and to the level's tile count. With tileX
                    // 13, maxTile 16 and tilesX 5 this gives min(3, 3, 5) = 3, so a block can
                    // reach past lastTileCoords; SaveTiles also receives lastTileCoords.
                    int actualTilesHorizontal = MathExt.Min(new[] { tilesHorizontal, maxTile - tileX, tilesX });
                    int actualTilesVertical = MathExt.Min(new[] { tilesVertical, maxTile - tileY, tilesY });
                    PointD2 centerOfMultipleTilesWgs84 = TilingHelper.CalculateMultipleTilesCenterWgs84(tileX, tileY, actualTilesHorizontal, actualTilesVertical, zoomLevel);

                    if (tileGenerationFilter == null || tileGenerationFilter(zoomLevel, tileX, tileY, actualTilesHorizontal, actualTilesVertical))
                    {
                        string tileId = ConstructTileId();
                        bool bitmapMustBeDisposed;
                        // The out flag is true only when a downsampled copy was created here; the
                        // renderer's own bitmap is never disposed by this method.
                        IBitmap tileBitmap = GenerateTileBitmap(tileId, centerOfMultipleTilesWgs84.X, centerOfMultipleTilesWgs84.Y, out bitmapMustBeDisposed);
                        try
                        {
                            int tilesGeneratedTemp = SaveTiles(tileBitmap, actualTilesHorizontal, actualTilesVertical);

                            totalTilesGenerated += tilesGeneratedTemp;
                        }
                        finally
                        {
                            if (bitmapMustBeDisposed)
                            {
                                ((IDisposable)tileBitmap).Dispose();
                            }
                        }

                        // Fires when the count crosses a multiple of the interval; with interval
                        // 1000, previous 990 and current 1008, 1 > 0 triggers a report.
                        if (totalTilesGenerated / progressReportEveryXIterations > progressPreviousCheck / progressReportEveryXIterations)
                        {
                            context.Write("Created {0} tiles ({1:N0}%) for zoom level {2} so far ({3:N1} tiles/s)...",
                                totalTilesGenerated, totalTilesGenerated * 100.0 / totalTiles, zoomLevel, totalTilesGenerated / sw.Elapsed.TotalSeconds);
                            progressPreviousCheck = totalTilesGenerated;
                        }
                    }
                }
            }
            context.Write("Created {0} tiles for zoom level {1} ({2:N1} tiles/s)", totalTilesGenerated, zoomLevel, totalTilesGenerated / sw.Elapsed.TotalSeconds);
            return totalTilesGenerated;
        }

        private string ConstructTileId() => string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2} ({3})", zoomLevel, tileX, tileY, timeService.CurrentTime.ToShortTimeString());

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private IBitmap GenerateTileBitmap(string tileId, double centerX, double centerY, out bool bitmapMustBeDisposed)
        {
            IBitmap tileBitmap = tileRenderer.RenderTilesBitmap(tileId, centerX, centerY, zoomLevel);
            bitmapMustBeDisposed = false;

            // Downsamples by the SubpixelPrecision factor only for GdiBitmap results; other bitmap
            // types are returned as rendered even when precision is above 1.
            if (settings.SubpixelPrecision > 1 && tileBitmap is GdiBitmap)
            {
                var downsampledTileBitmap = DownsampleBitmap(((GdiBitmap)tileBitmap).Bitmap, settings.SubpixelPrecision);
                bitmapMustBeDisposed = true;

                return new GdiBitmap(downsampledTileBitmap);
            }
            return tileBitmap;
        }

        /// <summary>
        /// Passes both the nominal block size and the trimmed size, plus the position and the last
        /// tile. The returned count feeds the level total and the progress reports.
        /// </summary>
        private int SaveTiles(IBitmap bitmap, int actualTilesHorizontal, int actualTilesVertical) => tileSaver.SaveTileBitmaps(bitmap, settings, tilesHorizontal, tilesVertical, actualTilesHorizontal, actualTilesVertical, zoomLevel, tileX, tileY, lastTileCoords);

        private System.Drawing.Bitmap DownsampleBitmap(System.Drawing.Bitmap originalBitmap, int subpixelPrecision) => downsamplingAlgorithm.DownsampleBitmap(originalBitmap, subpixelPrecision);

        private void SaveTileJSON()
        {
            // The using block closes the stream even if the writer throws.
            using (var sw = fileSystem.OpenFileToWrite(Path.Combine(settings.TileStorageRootDirectory, "tiles.json")))
            {
                tileJsonWriter.WriteTileJson(sw, settings);
            }
        }

        private void CleanUpTileRenderer()
        {
            tileRenderer.CleanUpAfterRendering();
        }
    }
}
