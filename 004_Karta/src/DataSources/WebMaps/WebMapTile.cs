/*
 * Wraps a bitmap supplied up front as a 256-by-256 raster in SRID 3857. It is placed from its
 * zoom, column and row as CachedWebMapTile is, with cell size taken from the tile span and the
 * origin at the top-left cell centre. It also reports its coordinates in TMS form, and cloning is
 * not supported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Rasters;
using log4net;


namespace Karta.DataSources.WebMaps {
	public class WebMapTile : BitmapRasterBase{
		private readonly int zoomLevel;
		private readonly int tileX;
		private readonly int tileY;


		public WebMapTile(IBitmap bitmap, string tileFileName, int zoomLevel, int tileX, int tileY) : base(bitmap) {
			this.zoomLevel = zoomLevel;
			this.tileX = tileX;
			this.tileY = tileY;

			FileName = tileFileName;
			Srid = 3857;
			RasterWidth = RasterHeight = TilingHelper.StandardTileSize;
			var bounds = TilingHelper.CalculateTileBoundsWebMercator(tileX, tileY, zoomLevel);
			CellWidth = bounds.DeltaX / TilingHelper.StandardTileSize;
			CellHeight = -bounds.DeltaY / TilingHelper.StandardTileSize;
			Origin = new PointD2(bounds.MinX + CellWidth / 2, bounds.MaxY + CellHeight / 2);
		}

		public int ZoomLevel {
			get { return zoomLevel; }
		}

		public int TileX {
			get { return tileX; }
		}

		public int TileY {
			get { return tileY; }
		}

		public Point2<int> TmsCoords {
			// At zoom 3, row 2 becomes TMS row 5.
			get { return TilingHelper.ConvertOsmTileCoordsToTms(tileX, tileY, zoomLevel); }
		}


		public override IBitmapRaster Clone() {
			throw new NotSupportedException();
		}
	}
}
