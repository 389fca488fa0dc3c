/*
 * Converts between slippy-map tile numbers and geographic or Web Mercator coordinates. Zoom z has
 * 2^z columns and rows of 256-pixel tiles, and row 0 is the northern edge. The WGS84 methods
 * invert the Mercator latitude formula, while the Web Mercator method works in metres on the
 * 6378137 m sphere. GetTileViewRectangle projects a tile raster's bounds into a rounded integer
 * rectangle.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.Rasters;


namespace Karta.DataSources.WebMaps {
	// source:
	//   http://www.maptiler.org/how-to-make-a-mbtiles-file/
	//   http://wiki.openstreetmap.org/wiki/Slippy_Map_Tilenames
	//   http://stackoverflow.com/questions/10575297/google-maps-url-scheme-for-tile-z-x-y-png#answer-10577827
	//   http://code.google.com/apis/maps/documentation/javascript/maptypes.html#BasicMapTypes
	//   http://gmaps-samples.googlecode.com/svn/trunk/ggeoxml/states.kml
	public static class TilingHelper {
		public const int StandardTileSize = 256;


		/// <summary>
		/// Tiles per axis: zoom 3 gives 8, so valid tile numbers run from 0 to 7.
		/// </summary>
		public static int MaxTileForZoom(int zoomLevel) {
			return (int)Math.Pow(2, zoomLevel);
		}

		public static Bounds2 CalculateTileBoundsWgs84(int tileX, int tileY, int zoomLevel) {
			int maxTiles = MaxTileForZoom(zoomLevel);
			if (tileX < 0 || tileX >= maxTiles)
				throw new ArgumentOutOfRangeException("tileX", "Tile coordinates are outside of range.");
			if (tileY < 0 || tileY >= maxTiles)
				throw new ArgumentOutOfRangeException("tileY", "Tile coordinates are outside of range.");


			Bounds2 bounds = new Bounds2();

			double degrees = 1/((double)(1 << zoomLevel));

			double minY = tileY * degrees;
			double maxY = minY + degrees;

			// These three lines reduce to lnResult = π, since ln(sinh π + cosh π) = π. Each edge
			// then runs from π at row 0 to −π below the last row, before atan(sinh(...)) turns it
			// into latitude.
			double arctan = Math.Atan(Math.Sinh(Math.PI));
			double lnResult = Math.Log(Math.Tan(arctan) + (1 / Math.Cos(arctan)));
			double times2 = 2 * lnResult;

			minY = lnResult - (times2 * minY);
			maxY = lnResult - (times2 * maxY);

			// Latitude falls as the row number rises, so latMin is the northern edge: zoom 1, row
			// 0 gives latMin ≈ 85.0511° and latMax = 0°.
			double latMin = (180 / Math.PI) * Math.Atan(Math.Sinh(minY));
			double latMax = (180 / Math.PI) * Math.Atan(Math.Sinh(maxY));

			degrees = 360 / ((double)(1 << zoomLevel));
			double lonMin = -180 + (tileX * degrees);

			bounds.MinY = latMin;
			bounds.MaxY = latMax;
			bounds.MinX = lonMin;
			bounds.MaxX = lonMin + degrees;
			bounds.Normalize();
			return bounds;
		}

		public static Bounds2 CalculateTileBoundsWebMercator(int tileX, int tileY, int zoomLevel) {
			int maxTiles = MaxTileForZoom(zoomLevel);
			if (tileX < 0 || tileX >= maxTiles)
				throw new ArgumentOutOfRangeException("tileX", "Tile coordinates are outside of range.");
			if (tileY < 0 || tileY >= maxTiles)
				throw new ArgumentOutOfRangeException("tileY", "Tile coordinates are outside of range.");


			Bounds2 bounds = new Bounds2();

			var tilesCountDouble = 1<<zoomLevel;
			var step = (Math.PI * 2)/tilesCountDouble;

			// MinY receives the top edge and MaxY the lower one: at zoom 0 they are π·6378137 ≈
			// 20,037,508 m and its negative.
			bounds.MinY = (Math.PI - tileY * step) * 6378137.0;
			bounds.MaxY = bounds.MinY - step * 6378137.0;
			bounds.MinX = (-Math.PI + tileX * step) * 6378137.0;
			bounds.MaxX = bounds.MinX + step * 6378137.0;

			bounds.Normalize();
			return bounds;
		}

		public static PointD2 CalculateMultipleTilesCenterWgs84(
				int tileX, int tileY, int tilesHorizontal, int tilesVertical, int zoomLevel) {
			Bounds2 firstTileBounds = CalculateTileBoundsWgs84(tileX, tileY, zoomLevel);
			Bounds2 lastTileBounds = CalculateTileBoundsWgs84(tileX + tilesHorizontal - 1, tileY + tilesVertical - 1, zoomLevel);

			// The combined latitudes are converted to Mercator y = ln((1 + sin φ) / cos φ),
			// averaged, and mapped back. The centre is therefore the projected midpoint rather
			// than the average of latitudes, while longitude uses the plain centre.
			Bounds2 combined = new Bounds2(firstTileBounds).Union(lastTileBounds);

			// http://en.wikipedia.org/wiki/Mercator_projection

			double minYm = Math.Log((Math.Sin(GeometryUtils.Deg2Rad(combined.MinY)) + 1) / Math.Cos(GeometryUtils.Deg2Rad(combined.MinY)));
			double maxYm = Math.Log((Math.Sin(GeometryUtils.Deg2Rad(combined.MaxY)) + 1) / Math.Cos(GeometryUtils.Deg2Rad(combined.MaxY)));
			double centerY = GeometryUtils.Rad2Deg(Math.Atan(Math.Sinh((minYm + maxYm) / 2)));

			return new PointD2(combined.Center.X, centerY);
		}

		/// <summary>
		/// Uses the same mapping as CalculateTileBoundsWgs84 but for fractional tile numbers, and
		/// returns that point: column 0.5, row 0.5 at zoom 0 gives (0°, 0°).
		/// </summary>
		public static PointD2 FromTileToGeoCoordsWgs84(double tileX, double tileY, int zoomLevel) {
			double degrees = 1/((double)(1 << zoomLevel));
			double minY = tileY * degrees;

			double arctan = Math.Atan(Math.Sinh(Math.PI));
			double lnResult = Math.Log(Math.Tan(arctan) + (1 / Math.Cos(arctan)));
			double times2 = 2 * lnResult;

			minY = lnResult - (times2 * minY);

			double latMin = (180 / Math.PI) * Math.Atan(Math.Sinh(minY));

			degrees = 360 / ((double)(1 << zoomLevel));
			double lonMin = -180 + (tileX * degrees);

			return new PointD2(lonMin, latMin);
		}

		public static Point2<int> CalculateTileCoordinatesWgs84(double x, double y, int zoomLevel) {
			x = MathExt.MinMax(x, -180, 180);
			// Latitude is clamped to ±85.05112877980659°, where the square Web Mercator world
			// ends. Longitude 0, latitude 0 at zoom 1 gives column 1, row 1.
			y = MathExt.MinMax(y, -85.05112877980659, 85.05112877980659);

			Point2<int> tile = new Point2<int> {
					X = (int)Math.Floor((x + 180) / 360 * (1 << zoomLevel)),
					Y = (int)Math.Floor((1 - Math.Log(Math.Tan(y * Math.PI / 180) + 1 / Math.Cos(y * Math.PI / 180)) / Math.PI) / 2 * (1 << zoomLevel))
			};

			return tile;
		}

		public static Point2<int> ConvertOsmTileCoordsToTms(int x, int y, int zoomLevel) {
			// Flips the row so it counts from the south: at zoom 2, row 0 becomes row 3.
			int yConverted = ((1 << zoomLevel) - y) - 1;
			return new Point2<int>(x, yConverted);
		}

		public static Bounds2 CalculateTileBoundsForGeoPointWgs84(double lon, double lat, int zoomLevel) {
			var tileCoords = CalculateTileCoordinatesWgs84(lon, lat, zoomLevel);
			return CalculateTileBoundsWgs84(tileCoords.X, tileCoords.Y, zoomLevel);
		}

		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static Bounds2Int GetTileViewRectangle(CachedWebMapTile tile, IMapProjectionSystem mapProjection) {
			var mapProjectedToTileProjection = mapProjection.GetProjectionForSrid(tile.Srid);

			var tileBounds = tile.RasterBbox.Bounds;
			var p1 = mapProjectedToTileProjection.Project(tileBounds.MinPoint);
			var p2 = mapProjectedToTileProjection.Project(tileBounds.MaxPoint);

			// X comes from the first corner, then the second, and Y from the second, then the
			// first, each rounded to the nearest integer.
			return new Bounds2Int((int) Math.Round(p1.X), (int) Math.Round(p2.Y), (int) Math.Round(p2.X), (int) Math.Round(p1.Y));
		}
	}
}
