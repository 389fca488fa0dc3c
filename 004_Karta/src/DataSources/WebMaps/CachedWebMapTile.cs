/*
 * Base for a web map tile held in a cache. It stores the tile's zoom, column and row, its cache
 * status, and its creation and last-use times. It places itself as a 256-by-256 raster in SRID
 * 3857 from its tile coordinates. Subclasses supply the cache key and the download URL that a
 * fetcher uses to fill the bitmap.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Valtenor.Imaging;


namespace Karta.DataSources.WebMaps {
	public abstract class CachedWebMapTile : BitmapRasterBase {
		private WebMapTileCacheStatus cacheStatus;
		private DateTime tileCreationTime;
		private DateTime tileLastUsageTime;
		private IWebMapProvider webMapProvider;
		private readonly int zoomLevel;
		private readonly int tileX;
		private readonly int tileY;


		public WebMapTileCacheStatus CacheStatus {
			get { return cacheStatus; }
			set { cacheStatus = value; }
		}

		public DateTime TileCreationTime {
			get { return tileCreationTime; }
			set { tileCreationTime = value; }
		}

		public DateTime TileLastUsageTime {
			get { return tileLastUsageTime; }
		}

		public IWebMapProvider WebMapProvider {
			get { return webMapProvider; }
			set { webMapProvider = value; }
		}

		public abstract string Key { get; }


		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		[SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings")]
		public abstract string GetTileImageSourceUrl();

		public int ZoomLevel {
			get { return zoomLevel; }
		}

		public int TileX {
			get { return tileX; }
		}

		public int TileY {
			get { return tileY; }
		}

		public override IBitmapRaster Clone() {
			throw new NotSupportedException();
		}


		/// <summary>
		/// Records local time as the last use.
		/// </summary>
		public void Touch() {
			tileLastUsageTime = DateTime.Now;
		}


		protected CachedWebMapTile(IWebMapProvider webMapProvider, string tileFileName, int zoomLevel, int tileX, int tileY) {
			this.webMapProvider = webMapProvider;
			this.zoomLevel = zoomLevel;
			this.tileX = tileX;
			this.tileY = tileY;

			FileName = tileFileName;
			Srid = 3857;
			// CellWidth is the tile's span divided by 256, so zoom 0 gives about 40,075,017 m /
			// 256 ≈ 156,543 m. CellHeight is negated so rows step down from the top edge.
			RasterWidth = RasterHeight = TilingHelper.StandardTileSize;
			var bounds = TilingHelper.CalculateTileBoundsWebMercator(tileX, tileY, zoomLevel);
			CellWidth = bounds.DeltaX / TilingHelper.StandardTileSize;
			CellHeight = -bounds.DeltaY / TilingHelper.StandardTileSize;
			// Origin is the centre of the top-left cell: half a cell right of MinX and, because
			// CellHeight is negative, half a cell below MaxY.
			Origin = new PointD2(bounds.MinX + CellWidth / 2, bounds.MaxY + CellHeight / 2);
		}
	}
}
