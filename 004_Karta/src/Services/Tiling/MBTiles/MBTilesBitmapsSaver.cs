/*
 * Turns rendered GDI bitmaps into rows for an MBTiles file. BeginSession opens a session on the
 * file. Each SaveTileBitmaps call either crops the bitmap into a grid of tile-sized pieces or
 * takes it whole as one tile. It encodes each piece as 32-bit raw data or 8-bit PNG and converts
 * its OSM coordinates to TMS. It buffers the tiles in a list that is handed to the session and
 * then cleared. Calls must go BeginSession, saves, EndSession, and the session and buffer fields
 * are shared state, so one instance must not be used from several threads.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Rasters;
using Karta.DataSources.WebMaps;
using Karta.Painting.Gdi;

namespace Karta.Services.Tiling.MBTiles
{
	[Valtenor.Common.GoodPolicies.ThreadUnsafe]
	public class MBTilesBitmapsSaver : IMBTilesBitmapsSaver
	{
		public void BeginSession(IMBTilesFile file)
		{
			// Only one session can be open per instance, so a second BeginSession before
			// EndSession throws.
			if (mbTilesFileSession != null) {
				throw new System.InvalidOperationException("The session is already open.");
			}
			mbTilesFileSession = file.OpenSession();
		}

		public int SaveTileBitmaps(IBitmap bitmap, TileGenerationSettings tileGenerationSettings, int tilesHorizontal, int tilesVertical, int actualTilesHorizontal, int actualTilesVertical, int zoomLevel, int tileX, int tileY, Point2<int> lastTileCoords)
		{
			if (mbTilesFileSession == null) {
				throw new System.InvalidOperationException("You need to call BeginSession() method before saving tiles.");
			}

			var realBitmap = AssertItIsGdiBitmap(bitmap);
			int tileNumber;
			// With a 1x1 grid the whole bitmap becomes the tile, with no cropping or resizing.
			if (MultipleTilesGeneratedAtTheSameTime(tilesHorizontal, tilesVertical)) {
				tileNumber = SplitBitmapIntoTiles(realBitmap, tileGenerationSettings, tilesHorizontal, tilesVertical, actualTilesHorizontal, actualTilesVertical, zoomLevel, tileX, tileY, lastTileCoords);
			}
			else {
				tileNumber = SaveSingleBitmapTile(realBitmap, tileGenerationSettings, zoomLevel, tileX, tileY) ? 1 : 0;
			}

			// CacheTileForStoring always returns true, so tileNumber counts every cached tile, and
			// the buffer is flushed only when at least one was made.
			if (tileNumber > 0) {
				StoreCachedTiles();
			}

			return tileNumber;
		}

		/// <summary>
		/// Calling this with no open session throws, because the field is null.
		/// </summary>
		public void EndSession()
		{
			// The session field is cleared here, so a later BeginSession on this instance
			// can open a new session.
			mbTilesFileSession.Dispose();
			mbTilesFileSession = null;
		}

		private static bool MultipleTilesGeneratedAtTheSameTime(int tilesHorizontal, int tilesVertical)
		{
			// For example, a 1x1 grid gives false, while 2x1 or 1x3 gives true.
			return (tilesHorizontal > 1) || (tilesVertical > 1);
		}

		private int SplitBitmapIntoTiles(GdiBitmap bitmap, TileGenerationSettings tileGenerationSettings, int tilesHorizontal, int tilesVertical, int actualTilesHorizontal, int actualTilesVertical, int zoomLevel, int tileX, int tileY, Point2<int> lastTileCoords)
		{
			int tileNumber = 0;
			// Resolution multiplies the standard edge, so every cropped tile is a square of
			// tileSize pixels on each side.
			int tileSize = TilingHelper.StandardTileSize * tileGenerationSettings.Resolution;
			// Both loops also stop at lastTileCoords, so no tiles are made past the last column or
			// row even when the bitmap covers them.
			for (var row = 0; row < actualTilesVertical && tileY + row <= lastTileCoords.Y; row++) {
				for (var col = 0; col < actualTilesHorizontal && tileX + col <= lastTileCoords.X; col++) {
					var tileBitmap = new System.Drawing.Bitmap(tileSize, tileSize);
					using (var resultsBitmap = new GdiBitmap(tileBitmap)) {
						using (var graphics = System.Drawing.Graphics.FromImage(tileBitmap)) {
							graphics.Clear(System.Drawing.Color.Transparent);
							// The actual tiles are centred in the rendered grid, e.g.
							// tilesHorizontal 4 and actualTilesHorizontal 2 give offsetX 1, so col
							// 0 is cut from x = tileSize.
							float offsetX = (tilesHorizontal - actualTilesHorizontal) / 2f;
							float offsetY = (tilesVertical - actualTilesVertical) / 2f;
							var rectangle = new System.Drawing.Rectangle((int)((offsetX + col) * tileSize), (int)((offsetY + row) * tileSize), tileSize, tileSize);
							// The source rectangle is copied to (0,0) at pixel size, and any part
							// outside the source stays transparent from the Clear above.
							graphics.DrawImage(bitmap.Bitmap, 0, 0, rectangle, System.Drawing.GraphicsUnit.Pixel);
							if (CacheTileForStoring(resultsBitmap, tileGenerationSettings, zoomLevel, tileX + col, tileY + row)) {
								tileNumber++;
							}
						}
					}
				}
			}
			return tileNumber;
		}

		private bool SaveSingleBitmapTile(GdiBitmap bitmap, TileGenerationSettings tileGenerationSettings, int zoomLevel, int tileX, int tileY)
		{
			return CacheTileForStoring(bitmap, tileGenerationSettings, zoomLevel, tileX, tileY);
		}

		private bool CacheTileForStoring(GdiBitmap bitmap, TileGenerationSettings tileGenerationSettings, int zoomLevel, int tileX, int tileY)
		{
			// Tiles are stored by TMS row, the same scheme GetTileRawData is queried with, so the
			// OSM coordinates are converted first.
			var tmsPoint = Karta.DataSources.WebMaps.TilingHelper.ConvertOsmTileCoordsToTms(tileX, tileY, zoomLevel);
			var data = GetTileData(bitmap, tileGenerationSettings);
			var tile = new MBTile(zoomLevel, tmsPoint.X, tmsPoint.Y, data);
			cachedTiles.Add(tile);
			return true;
		}

		private static byte[] GetTileData(GdiBitmap bitmap, TileGenerationSettings tileGenerationSettings)
		{
			using (var memoryStream = new System.IO.MemoryStream()) {
				// Color depth picks the encoding, and any depth other than 32 or 8 bits throws
				// NotImplementedException.
				if (tileGenerationSettings.ColorDepth == ColorDepth.Bits32)
					bitmap.WriteRaw(memoryStream, tileGenerationSettings.BitmapType);
				else if (tileGenerationSettings.ColorDepth == ColorDepth.Bits8)
					bitmap.WriteBitmapAsPng8(memoryStream);
				else
					throw new System.NotImplementedException();
				return memoryStream.ToArray();
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private static GdiBitmap AssertItIsGdiBitmap(IBitmap bitmap)
		{
			// Any bitmap that is not a GdiBitmap is rejected with ArgumentException before any
			// tile is made.
			if (!(bitmap is GdiBitmap)) {
				throw new System.ArgumentException("Only GdiBitmaps are supported");
			}
			return (GdiBitmap)bitmap;
		}

		private void StoreCachedTiles()
		{
			// The buffer is cleared after the hand-over, so the next save starts empty.
			mbTilesFileSession.AddTiles(cachedTiles);
			ClearCachedTiles();
		}

		private void ClearCachedTiles()
		{
			cachedTiles.Clear();
		}

		private IMBTilesFileSession mbTilesFileSession;
		private List<MBTile> cachedTiles = new List<MBTile>();
	}
}
