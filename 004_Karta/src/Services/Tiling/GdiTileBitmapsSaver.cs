/*
 * Saves rendered map bitmaps into a tile store and returns how many tile files were written. A
 * render covering one tile is saved as it is. A larger render is cut into tile-sized pieces, which
 * are copied in turn into one reused tile bitmap. Each tile goes through the optional save filter,
 * then the bitmap saver, then the after-save action. Each saved path is also added to the
 * scripting file set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Valtenor.Common.FileSystem;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Rasters;
using Karta.DataSources.WebMaps;
using Karta.Scripting.Parameters;

namespace Karta.Services.Tiling
{
	public class GdiTileBitmapsSaver : ITileBitmapsSaver
	{
		private readonly IBitmapFileSaver bitmapFileSaver;
		private readonly ITileStorage tileStorage;
		private readonly IApplicationInfo applicationInfo;
		private readonly FileSetScriptingParameter fileSetScriptingParameter;

		public GdiTileBitmapsSaver(IBitmapFileSaver bitmapFileSaver, ITileStorage tileStorage, IApplicationInfo applicationInfo,
			FileSetScriptingParameter fileSetScriptingParameter)
		{
			this.bitmapFileSaver = bitmapFileSaver;
			this.tileStorage = tileStorage;
			this.applicationInfo = applicationInfo;
			this.fileSetScriptingParameter = fileSetScriptingParameter;
		}

		/// <summary>
		/// Returns 0 or 1 for a single tile and the count of saved pieces for a split render; tiles
		/// that are filtered out or not written by the saver are not counted.
		/// </summary>
		public int SaveTileBitmaps(IBitmap bitmap, TileGenerationSettings tileGenerationSettings, int tilesHorizontal, int tilesVertical, 
            int actualTilesHorizontal, int actualTilesVertical, int zoomLevel, int tileX, int tileY, Point2<int> lastTileCoords)
		{
			GdiBitmap gdiBitmap = AssertItIsGdiBitmap(bitmap);

			if (MultipleTilesGeneratedAtTheSameTime(tilesHorizontal, tilesVertical))
			{
				return SplitBitmapIntoTiles(gdiBitmap, tileGenerationSettings, tilesHorizontal, tilesVertical,
                    actualTilesHorizontal, actualTilesVertical, zoomLevel, tileX, tileY, lastTileCoords);
			}

			if (!SaveSingleBitmapTile(gdiBitmap, tileGenerationSettings, zoomLevel, tileX, tileY))
			{
				return 0;
			}

			return 1;
		}

		private static bool MultipleTilesGeneratedAtTheSameTime(int tilesHorizontal, int tilesVertical)
		{
			return tilesHorizontal > 1 || tilesVertical > 1;
		}

		/// <summary>
		/// A render covers tilesHorizontal × tilesVertical tiles, of which only the actual counts
		/// are cut out, starting at the centred offset. Rows and columns past lastTileCoords,
		/// inclusive, are skipped.
		/// </summary>
		private int SplitBitmapIntoTiles(GdiBitmap bitmap, TileGenerationSettings tileGenerationSettings, 
            int tilesHorizontal, int tilesVertical, int actualTilesHorizontal, int actualTilesVertical, 
            int zoomLevel, int tileX, int tileY, Point2<int> lastTileCoords)
		{
			int savedTiles = 0;
			// The tile edge in pixels grows with Resolution: a Resolution of 2 gives tiles twice
			// the standard size.
			int offset = TilingHelper.StandardTileSize * tileGenerationSettings.Resolution;

			using (Bitmap tileBitmap = new Bitmap(offset, offset))
			{
				// One tile bitmap and its wrapper are reused for every piece, so each tile must be
				// saved before the next is drawn into it.
				GdiBitmap gdiBitmap = new GdiBitmap(tileBitmap);

				using (Graphics graphics = Graphics.FromImage(tileBitmap))
				{
                    for (int vertCounter = 0; vertCounter < actualTilesVertical && (tileY + vertCounter <= lastTileCoords.Y); vertCounter++)
					{
                        for (int horizCounter = 0; horizCounter < actualTilesHorizontal && (tileX + horizCounter <= lastTileCoords.X); horizCounter++)
						{
							// Clearing to transparent keeps pixels of the previous piece out of
							// tiles whose source area is partly empty.
							graphics.Clear(Color.Transparent);
                            // Centres the wanted tiles inside the render: 3 rendered and 2 actual
                            // columns give startX 0.5, so column 0 is taken from x = 0.5 × offset,
                            // truncated to int.
                            float startX = (tilesHorizontal - actualTilesHorizontal) / 2.0f;
                            float startY = (tilesVertical - actualTilesVertical) / 2.0f;
							Rectangle source = new Rectangle((int)((startX + horizCounter) * offset), (int)((startY + vertCounter) * offset),
								offset, offset);
							graphics.DrawImage(bitmap.Bitmap, 0, 0, source, GraphicsUnit.Pixel);

							if (SaveTileInStorage(gdiBitmap, tileGenerationSettings, zoomLevel, (tileX + horizCounter), (tileY + vertCounter)))
							{
								savedTiles++;
							}
						}
					}
				}
			}

			return savedTiles;
		}

        private bool SaveSingleBitmapTile(GdiBitmap bitmap, TileGenerationSettings tileGenerationSettings, int zoomLevel, int tileX, int tileY)
		{
			return SaveTileInStorage(bitmap, tileGenerationSettings, zoomLevel, tileX, tileY);
		}

		private bool SaveTileInStorage(GdiBitmap bitmap, TileGenerationSettings tileGenerationSettings, int zoomLevel, int tileX, int tileY)
		{
			// Resolves the store's relative tile name against the application directory before it
			// is used for filtering, saving and the file set.
			string f = tileStorage.GetTileFileName(tileGenerationSettings.TileStorageRootDirectory, zoomLevel, tileX, tileY);
			f = applicationInfo.GetAppDirectoryPath(f);

			// A filter returning false skips the tile without saving, and the caller counts it as
			// not saved.
			if (tileGenerationSettings.TileSaveFilter != null)
			{
				WebMapTile tile = new WebMapTile(bitmap, f, zoomLevel, tileX, tileY);

				if (!tileGenerationSettings.TileSaveFilter(tile))
				{
					return false;
				}
			}

			var saveSettings = new BitmapFileSaveSettings();
			saveSettings.ColorDepth = tileGenerationSettings.ColorDepth;

			// Minimum size and fingerprint options are copied only when at least one is set;
			// otherwise the save settings keep their own defaults.
			if (tileGenerationSettings.MinTileFileSize.HasValue || tileGenerationSettings.UseFingerprinting)
			{
				saveSettings.MinimumFileSize = 
					tileGenerationSettings.MinTileFileSize;
				saveSettings.OnlySaveIfFingerprintIsDifferent = 
					tileGenerationSettings.UseFingerprinting;
			}

			// The after-save action and the file set see a path only when the saver reports that
			// it wrote the file.
			if (bitmapFileSaver.Save(bitmap, f, saveSettings))
			{
				if (tileGenerationSettings.AfterTileSaveAction != null)
				{
					tileGenerationSettings.AfterTileSaveAction(f);
				}
				this.fileSetScriptingParameter.FileSet.AddFile(f);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Throws ArgumentException for any IBitmap that is not a GdiBitmap, because the tiling
		/// code draws through the wrapped System.Drawing bitmap.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private static GdiBitmap AssertItIsGdiBitmap(IBitmap bitmap)
		{
			if (!(bitmap is GdiBitmap))
			{
				throw new ArgumentException("Only GdiBitmaps are supported");
			}

			return (GdiBitmap)bitmap;
		}
	}
}
