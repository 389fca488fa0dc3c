/*
 * Renders a map into square tiles for a range of zoom levels and stores them in an MBTiles file,
 * then writes a TileJSON file next to it. ExecuteTask keeps the context and runs GenerateTiles.
 * GenerateTiles resets the output file set, recreates the MBTiles file with metadata, gives the
 * renderer a copy of the source map, opens a saver session, and then walks the zoom levels until
 * MaxZoom is reached or an abort is requested. Each zoom level is covered in blocks of up to
 * TilesHorizontal by TilesVertical tiles. Each block is rendered as one bitmap, downsampled when
 * needed, and handed to the saver to store. The fields zoomLevel, tileX, tileY and lastTileCoords
 * hold the loop position, and the helper methods read them during the loop.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Imaging.Algorithms.Resampling;
using Karta.DataSources.WebMaps;
using Karta.Scripting;
using Karta.Scripting.Parameters;

namespace Karta.Services.Tiling.MBTiles
{
	/// <summary>
	/// Task for actual tile generation.
	/// </summary>
	public class MBTilesGenerationTask : KartaTaskBase, IMBTilesGenerationTask
	{
		/// <summary>
		/// Copy of SourceMap made by PrepareMap; the renderer draws this copy, and Dispose releases
		/// it.
		/// </summary>
		private IMap actualMap;
		private ITaskExecutionContext context;
		/// <summary>
		/// Guard that makes Dispose(bool) run its release logic at most once.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Block size in tiles: one render call covers up to tilesHorizontal by tilesVertical
		/// tiles, 3 by 3 by default.
		/// </summary>
		private int tilesHorizontal = 3;
		private int tilesVertical = 3;
		private TileGenerationSettings settings;
		private readonly ITileRenderer tileRenderer;
		private readonly IMBTilesBitmapsSaver tileSaver;
		private readonly FileSetScriptingParameter fileSetScriptingParameter;
		private readonly ITileJsonWriter tileJsonWriter;
		private readonly IFileSystem fileSystem;
		private readonly ITimeService timeService;
		/// <summary>
		/// Used only when SubpixelPrecision is above 1, to shrink the rendered bitmap by that
		/// factor.
		/// </summary>
		private IBitmapResamplingAlgorithm downsamplingAlgorithm = new SuperSampling();

		/// <summary>
		/// Inclusive tile range for the current zoom level, recalculated per level; the saver also
		/// receives the last corner.
		/// </summary>
		private Point2<int> firstTileCoords;
		private Point2<int> lastTileCoords;
		/// <summary>
		/// Top-left tile of the current block; kept in fields because ConstructTileId and SaveTiles
		/// read them.
		/// </summary>
		private int tileX;
		private int tileY;
		private int zoomLevel;
		/// <summary>
		/// The filter is called with zoom, tileX, tileY, block width and block height; a false
		/// result skips the block, and its tiles are not counted.
		/// </summary>
		private Func<int, int, int, int, int, bool> tileGenerationFilter;
		private IMBTilesFile mbTilesFile;

		/// <summary>
		/// Initializes a new instance of the <see cref="MBTilesGenerationTask" /> class.
		/// </summary>
		/// <param name="tileRenderer">The tile renderer.</param>
		/// <param name="tileSaver">The tile saver.</param>
		/// <param name="fileSetScriptingParameter">The file set scripting parameter.</param>
		/// <param name="tileJsonWriter">The tile json writer.</param>
		/// <param name="fileSystem">The file system.</param>
		/// <param name="timeService">The time service.</param>
		public MBTilesGenerationTask(ITileRenderer tileRenderer, IMBTilesBitmapsSaver tileSaver, FileSetScriptingParameter fileSetScriptingParameter, ITileJsonWriter tileJsonWriter, IFileSystem fileSystem, ITimeService timeService)
		{
			this.tileRenderer = tileRenderer;
			this.tileSaver = tileSaver;
			this.fileSetScriptingParameter = fileSetScriptingParameter;
			this.tileJsonWriter = tileJsonWriter;
			this.fileSystem = fileSystem;
			this.timeService = timeService;
		}

		/// <summary>
		/// Gets the task type.
		/// </summary>
		/// <value>The task type.</value>
		public override TaskType TaskType
		{
			get
			{
				return TaskType.InstantTask;
			}
		}

		/// <summary>
		/// Gets the title of the task.
		/// </summary>
		/// <value>The title.</value>
		public override string Title
		{
			get
			{
				return "Generating Tiles";
			}
		}

		/// <summary>
		/// Gets or sets the source map.
		/// </summary>
		public IMap SourceMap { get; set; }

		/// <summary>
		/// Gets or sets the tile generation settings.
		/// </summary>
		public TileGenerationSettings Settings
		{
			get
			{
				return settings;
			}
			set
			{
				this.settings = value;
			}
		}

		/// <summary>
		/// Gets or sets the tiles horizontal.
		/// </summary>
		public int TilesHorizontal
		{
			get
			{
				return this.tilesHorizontal;
			}
			set
			{
				this.tilesHorizontal = value;
			}
		}

		/// <summary>
		/// Gets or sets the tiles vertical.
		/// </summary>
		public int TilesVertical
		{
			get
			{
				return this.tilesVertical;
			}
			set
			{
				this.tilesVertical = value;
			}
		}

		/// <summary>
		/// The filter that will determine if the tile will be generated.
		/// </summary>
		public Func<int, int, int, int, int, bool> TileGenerationFilter
		{
			get
			{
				return tileGenerationFilter;
			}
			set
			{
				tileGenerationFilter = value;
			}
		}

		/// <summary>
		/// Determines whether this task requires user input.
		/// </summary>
		/// <returns></returns>
		public override bool RequiresUserInput()
		{
			return false;
		}

		/// <summary>
		/// Performs the actual task.
		/// </summary>
		public override void ExecuteTask(ITaskExecutionContext context)
		{
			// Stored in a field because the helper methods write progress and check ShouldAbort
			// through it.
			this.context = context;
			GenerateTiles();
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources;
		/// <c>false</c> to release only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Only the map copy is released here; the injected renderer, saver and
					// services are left alone.
					if (actualMap != null)
					{
						actualMap.Dispose();
						actualMap = null;
					}
				}

				disposed = true;
			}
		}

		private void GenerateTiles()
		{
			context.Write("Started generating MBTiles file {0}", settings.MBTilesFileName);

			// The file set is cleared and rebased on the MBTiles folder; the MBTiles file is added
			// during cleanup, and the JSON file after it is written.
			fileSetScriptingParameter.FileSet.ClearList();
			fileSetScriptingParameter.FileSet.BaseDir = System.IO.Path.GetDirectoryName(settings.MBTilesFileName);

			WarnIfWebLayersAreUsed();
			// Order matters: the MBTiles file must exist before the saver session opens on it, and
			// the renderer needs the map copy before rendering.
			PrepareMBTilesFile();
			InitializeTileRenderer();
			InitializeTileSaver();

			try
			{
				Stopwatch genTimer = new Stopwatch();
				genTimer.Start();
				int totalTilesGenerated = 0;
				zoomLevel = settings.MinZoom;
				// Abort is checked between zoom levels here and before each block inside
				// GenerateTilesForZoomLevel.
				while ((zoomLevel <= settings.MaxZoom) && (!context.ShouldAbort))
				{
					totalTilesGenerated += GenerateTilesForZoomLevel();
					++zoomLevel;
				}

				context.Write("Tile generation done, {0} tiles generated in total ({1:N1} tiles/s)", totalTilesGenerated, totalTilesGenerated / genTimer.Elapsed.TotalSeconds);

				// This also runs after an abort, because the loop ends normally; it is skipped if
				// an exception escapes the loop.
				SaveTileJSON();
			}
			finally
			{
				Cleanup();
			}
		}

		private void WarnIfWebLayersAreUsed()
		{
			if (SourceMap.HasWebLayers(true))
			{
				context.ReportActivity(TaskReportVerbosityLevel.Error, "WARNING: The map uses web sources, so the generation could be very slow!");
			}
		}

		private void PrepareMBTilesFile()
		{
			mbTilesFile = new MBTilesFile(settings.MBTilesFileName, fileSystem);
			// Any existing file is removed, so each run starts from an empty schema.
			mbTilesFile.Delete();
			mbTilesFile.CreateSchema();

			MBTilesMetadata metadata = new MBTilesMetadata();

			metadata.AddValue("name", settings.MapName ?? "My Map");
			metadata.AddValue("type", settings.IsOverlayer ? "overlayer" : "baselayer");
			metadata.AddValue("version", "1");
			metadata.AddValue("description", settings.MapDescription ?? "Made with Maperitive");
			metadata.AddValue("format", settings.BitmapType.ToLowerInvariant());
			metadata.AddValue("bounds", settings.RenderingBounds.ToString());

			mbTilesFile.FillMetadata(metadata);
		}

		private void InitializeTileRenderer()
		{
			tileRenderer.TilesVertical = this.tilesVertical;
			tileRenderer.TilesHorizontal = this.tilesHorizontal;
			tileRenderer.SubpixelPrecision = settings.SubpixelPrecision;
			tileRenderer.Resolution = settings.Resolution;
			// The copy must exist before PrepareForRendering, which receives actualMap.
			PrepareMap();
			tileRenderer.PrepareForRendering(actualMap);
		}

		private void InitializeTileSaver()
		{
			tileSaver.BeginSession(mbTilesFile);
		}

		private void PrepareMap()
		{
			actualMap = SourceMap.CreateCopy();
		}

		private int GenerateTilesForZoomLevel()
		{
			Stopwatch tileZoomTimer = new Stopwatch();
			tileZoomTimer.Start();

			int maxTileForZoom = TilingHelper.MaxTileForZoom(zoomLevel);

			// The first tile comes from the top-left corner (MinX, MaxY) and the last tile from
			// the bottom-right corner (MaxX, MinY), so tile Y grows from top to bottom.
			firstTileCoords = TilingHelper.CalculateTileCoordinatesWgs84(settings.RenderingBounds.MinX, settings.RenderingBounds.MaxY, zoomLevel);
			lastTileCoords = TilingHelper.CalculateTileCoordinatesWgs84(settings.RenderingBounds.MaxX, settings.RenderingBounds.MinY, zoomLevel);
			// When a bounds edge does not lie on a tile edge, that edge tile is only partly inside
			// the bounds, so the range shrinks by one on that side; for example, MinX inside tile
			// 5 makes the first X 6.
			if (settings.ExcludePartialTiles)
			{
				Bounds2 firstBounds = TilingHelper.CalculateTileBoundsWgs84(firstTileCoords.X, firstTileCoords.Y, zoomLevel);
				Bounds2 lastBounds = TilingHelper.CalculateTileBoundsWgs84(lastTileCoords.X, lastTileCoords.Y, zoomLevel);
				if (!settings.RenderingBounds.MinX.AlmostEquals(firstBounds.MinX))
				{
					++firstTileCoords.X;
				}
				if (!settings.RenderingBounds.MaxY.AlmostEquals(firstBounds.MaxY))
				{
					++firstTileCoords.Y;
				}
				if (!settings.RenderingBounds.MaxX.AlmostEquals(lastBounds.MaxX))
				{
					--lastTileCoords.X;
				}
				if (!settings.RenderingBounds.MinY.AlmostEquals(lastBounds.MinY))
				{
					--lastTileCoords.Y;
				}
			}

			// Coordinates are clamped to 0 through maxTileForZoom - 1; if MaxTileForZoom gives 4,
			// every coordinate ends up between 0 and 3.
			firstTileCoords.X = MathExt.MinMax(firstTileCoords.X, 0, maxTileForZoom - 1);
			firstTileCoords.Y = MathExt.MinMax(firstTileCoords.Y, 0, maxTileForZoom - 1);
			lastTileCoords.X = MathExt.MinMax(lastTileCoords.X, 0, maxTileForZoom - 1);
			lastTileCoords.Y = MathExt.MinMax(lastTileCoords.Y, 0, maxTileForZoom - 1);

			// Inclusive counts: a first X of 2 and a last X of 5 give 4 columns.
			int totalTilesVert = (lastTileCoords.Y + 1) - firstTileCoords.Y;
			int totalTilesHoriz = (lastTileCoords.X + 1) - firstTileCoords.X;
			int possibleTotal = totalTilesVert * totalTilesHoriz;

			int totalTilesGenerated = 0;
			// Progress step is a tenth of the total, but never under 1000 tiles; 50000 possible
			// tiles give a step of 5000, and 4000 give 1000.
			int reportEvery = Math.Max(1000, possibleTotal / 10);
			int lastAboutGenerated = 0;

			if (possibleTotal > 0)
			{
				context.Write("Generating tiles for zoom level {0} ({1} possible tiles)...", zoomLevel, possibleTotal);
			}
			else
			{
				context.Write("Zoom level {0} will be skipped since there are no tiles to be generated.", zoomLevel);
				return totalTilesGenerated;
			}

			// The loops step by the block size, so each pass starts a new block at its top-left
			// tile.
			for (tileY = firstTileCoords.Y; tileY <= lastTileCoords.Y; tileY += tilesVertical)
			{
				for (tileX = firstTileCoords.X; tileX <= lastTileCoords.X; tileX += tilesHorizontal)
				{
					// Stops mid-level and returns only the tiles stored so far.
					if (context.ShouldAbort)
					{
						return totalTilesGenerated;
					}

					// Block width is the smallest of the block size, the tiles left before the
					// world edge, and the range width; with a block size of 3, maxTileForZoom 4
					// and tileX 3, the width is 1.
					int actualTilesHorizontal = MathExt.Min(tilesHorizontal, maxTileForZoom - tileX, totalTilesHoriz);
					int actualTilesVertical = MathExt.Min(tilesVertical, maxTileForZoom - tileY, totalTilesVert);

					// The block's center in WGS84 is where the renderer centers the bitmap.
					PointD2 multipleTilesCenter = TilingHelper.CalculateMultipleTilesCenterWgs84(tileX, tileY, actualTilesHorizontal, actualTilesVertical, zoomLevel);

					if (tileGenerationFilter == null || tileGenerationFilter(zoomLevel, tileX, tileY, actualTilesHorizontal, actualTilesVertical))
					{
						string tileId = ConstructTileId();
						// Set to true only when a downsampled copy was created; the bitmap
						// returned by the renderer is not disposed by this method.
						bool bitmapMustBeDisposed;
						IBitmap tilesBitmap = GenerateTileBitmap(tileId, multipleTilesCenter.X, multipleTilesCenter.Y, out bitmapMustBeDisposed);
						try
						{
							int tilesGenerated = SaveTiles(tilesBitmap, actualTilesHorizontal, actualTilesVertical);
							totalTilesGenerated += tilesGenerated;
						}
						finally
						{
							if (bitmapMustBeDisposed)
							{
								((IDisposable)tilesBitmap).Dispose();
							}
						}

						// Report every 10%
						if (totalTilesGenerated / reportEvery > lastAboutGenerated / reportEvery)
						{
							// Integer division detects when a reportEvery step is crossed; with a
							// step of 1000, moving from 990 to 1008 tiles crosses from bucket 0 to
							// 1 and triggers one report.
							context.Write("Created {0} tiles ({1:N0}%) for zoom level {2} so far ({3:N1} tiles/s)...", totalTilesGenerated, (totalTilesGenerated * 100.0) / ((double)possibleTotal), zoomLevel, totalTilesGenerated / tileZoomTimer.Elapsed.TotalSeconds);
							lastAboutGenerated = totalTilesGenerated;
						}
					}
				}
			}

			context.Write("Created {0} tiles for zoom level {1} ({2:N1} tiles/s)", totalTilesGenerated, zoomLevel, totalTilesGenerated / tileZoomTimer.Elapsed.TotalSeconds);

			return totalTilesGenerated;
		}

		private string ConstructTileId()
		{
			// Label passed to the renderer: zoom/x/y of the block's top-left tile, followed by the
			// current short time.
			return string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2} ({3})", zoomLevel, tileX, tileY, timeService.CurrentTime.ToShortTimeString());
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private IBitmap GenerateTileBitmap(string tileId, double centerX, double centerY, out bool bitmapMustBeDisposed)
		{
			// When SubpixelPrecision is above 1 and the result is a GdiBitmap, it is shrunk by
			// that factor and wrapped in a new GdiBitmap that the caller must dispose; other
			// bitmaps are returned unchanged.
			IBitmap tilesBitmap = tileRenderer.RenderTilesBitmap(tileId, centerX, centerY, zoomLevel);
			bitmapMustBeDisposed = false;
			if (settings.SubpixelPrecision > 1 && tilesBitmap is GdiBitmap)
			{
				Bitmap downsampledBitmap = DownsampleBitmap(((GdiBitmap)tilesBitmap).Bitmap, settings.SubpixelPrecision);
				bitmapMustBeDisposed = true;
				return new GdiBitmap(downsampledBitmap);
			}
			return tilesBitmap;
		}

		private int SaveTiles(IBitmap bitmap, int actualTilesHorizontal, int actualTilesVertical)
		{
			// The saver receives both the configured and the actual block size, the block origin,
			// and the last tile of the range, and returns how many tiles it stored.
			return tileSaver.SaveTileBitmaps(bitmap, settings, tilesHorizontal, tilesVertical, actualTilesHorizontal, actualTilesVertical, zoomLevel, tileX, tileY, lastTileCoords);
		}

		private Bitmap DownsampleBitmap(Bitmap originalBitmap, int subpixelPrecision)
		{
			return downsamplingAlgorithm.DownsampleBitmap(originalBitmap, subpixelPrecision);
		}

		private void SaveTileJSON()
		{
			// The JSON file has the same path with a .json extension, so out/map.mbtiles becomes
			// out/map.json.
			string tileJsonFileName = System.IO.Path.ChangeExtension(settings.MBTilesFileName, ".json");
			using (var fileStream = fileSystem.OpenFileToWrite(tileJsonFileName))
			{
				tileJsonWriter.WriteTileJson(fileStream, settings);
			}
			fileSetScriptingParameter.FileSet.AddFile(tileJsonFileName);
		}

		private void Cleanup()
		{
			CleanupTileSaver();
			CleanUpTileRenderer();
		}

		private void CleanupTileSaver()
		{
			// The session is closed and the MBTiles file is registered even when generation failed
			// or was aborted, because Cleanup runs from a finally block.
			tileSaver.EndSession();
			fileSetScriptingParameter.FileSet.AddFile(mbTilesFile.FileName);
		}

		private void CleanUpTileRenderer()
		{
			// Lets the renderer release what PrepareForRendering set up.
			tileRenderer.CleanUpAfterRendering();
		}
	}
}
