/*
 * Serves Google Maps tiles for Web Mercator views and converts between map positions and
 * maps.google.com links. It lists the tiles that cover the visible area at one zoom level and
 * checks whether a cached tile still fits the current view. ListNeededTiles and IsTileVisible
 * derive the level the same way: observer zoom minus zoomFactorCorrection, rounded and clamped to
 * MinZoom..MaxZoom. Because of this, tiles listed for a view are the ones judged visible for it.
 * Tile hosts are chosen at random from tilesRootUrls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Valtenor.Common.Props;
using Valtenor.Common.Web;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Karta.MapProjections.WebMercator;

namespace Karta.DataSources.WebMaps.Providers {
	public class GoogleMapsWebMapProvider:WebMapProviderBase {
		#region Constructors
		/// <summary>
		/// Uses a zoom correction of 0.3 when none is given.
		/// </summary>
		public GoogleMapsWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: this(0.3, userSettings, diskCache) { }

		public GoogleMapsWebMapProvider(double zoomFactorCorrection, IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: base(userSettings, diskCache) {
			this.zoomFactorCorrection=zoomFactorCorrection;
			WebMapProviderName="Google Maps";
		}
		#endregion

		#region IWebMapProvider Members
		public override int Srid { get { return 3857; } }

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		public override string AttributionText {
			get { throw new NotImplementedException(); }
		}

		public override string UserAgent {
			get { return "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0; SLCC1; .NET CLR 2.0.50727; InfoPath.2; .NET CLR 3.5.21022; .NET CLR 1.1.4322; .NET CLR 3.5.30729; .NET CLR 3.0.30618)"; }
		}

		private Random rnd=new Random();

		/// <summary>
		/// Reads lat, lon and zoom, or the ll and z written by GetMapUrl, and returns null when the
		/// position or zoom is missing. A value that is present but not parseable
		/// throws instead, and zoom must be an integer.
		/// </summary>
		public override IMapObserver ExtractMapPositionFromUrl(Uri mapUri) {
			NameValueCollection parms=WebUtils.ParseQueryString(mapUri.Query);
			string latText=parms["lat"], lonText=parms["lon"], zoomText=parms["zoom"]??parms["z"];
			// ll replaces both coordinates when either lat or lon is missing; ll=46.05,14.5 gives
			// lat 46.05 and lon 14.5, and an ll value without a comma throws when ll[1] is read.
			if((latText==null || lonText==null) && parms["ll"]!=null) {
				string[] ll=parms["ll"].Split(',');
				latText=ll[0];
				lonText=ll[1];
			}
			if(latText==null || lonText==null || zoomText==null) return null;

			double lat=double.Parse(latText, CultureInfo.InvariantCulture);
			double lon=double.Parse(lonText, CultureInfo.InvariantCulture);
			int zoom=int.Parse(zoomText, CultureInfo.InvariantCulture);
			var result=new MapObserver();
			result.SetParameter(MapObserverParameter.CenterLatitude, lat);
			result.SetParameter(MapObserverParameter.CenterLongitude, lon);
			result.SetParameter(MapObserverParameter.Zoom, (double)zoom);
			return result;
		}

		/// <summary>
		/// Picks one of the four roots at random on each call, so tile requests spread over the
		/// hosts.
		/// </summary>
		public override string GetLoadBalancedTilesRootUrl() {
			return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
		}

		public override Bounds2 GetMapBoundsFromUrl(Uri url) {
			IMapObserver mapPosition=ExtractMapPositionFromUrl(url);
			if(mapPosition==null) return null;
			return GetMapBounds(mapPosition);
		}

		/// <summary>
		/// Writes the ll and z parameters that ExtractMapPositionFromUrl reads back, with zoom
		/// rounded (12.6 becomes 13) and invariant culture so decimals use a point; a null position
		/// gives the site root.
		/// </summary>
		public override Uri GetMapUrl(IMapObserver mapPosition) {
			if(mapPosition!=null)
				return new Uri(String.Format(CultureInfo.InvariantCulture, "http://maps.google.com/?ie=UTF8&ll={0},{1}&z={2}", mapPosition.GetParameter<double>(MapObserverParameter.CenterLatitude), mapPosition.GetParameter<double>(MapObserverParameter.CenterLongitude), Math.Round(mapPosition.GetParameter<double>(MapObserverParameter.Zoom))));
			else return new Uri("http://maps.google.com");
		}

		public override bool IsTileVisible(CachedWebMapTile tile, IMapProjectionSystem mapProjection) {
			// With correction 0.3, observer zoom 12.9 becomes 12.6 and rounds to 13, while 12.7
			// becomes 12.4 and rounds to 12.
			var zoom=(int)Math.Round(mapProjection.Observer.GetZoom()-zoomFactorCorrection);
			if(zoom<MinZoom) zoom=MinZoom;
			if(zoom>MaxZoom) zoom=MaxZoom;
			// The cast assumes the tile came from this provider's ListNeededTiles; any other tile
			// type throws InvalidCastException.
			var gTile=(GoogleWebMapTile)tile;
			if(zoom!=gTile.ZoomLevel) return false;
			return !mapProjection.GetProjectionForSrid(tile.Srid).IsHidden(tile.RasterBbox.Bounds);
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public override List<CachedWebMapTile> ListNeededTiles(IMapProjectionSystem mapProjection) {
			var neededTiles=new List<CachedWebMapTile>();
			// Tile coordinates are computed only from Web Mercator visible bounds, so any other
			// projection gets an empty list.
			if(!(mapProjection is WebMercatorProjection)) return neededTiles;
			WebMercatorProjection webMerProj=(WebMercatorProjection)mapProjection;

			var zoom=(int)Math.Round(mapProjection.Observer.GetZoom()-zoomFactorCorrection);
			if(zoom<MinZoom) zoom=MinZoom;
			if(zoom>MaxZoom) zoom=MaxZoom;

			var wgsTileBounds=new Bounds2(webMerProj.VisibleBounds);

			// Clamps the visible area to MapBounds, so the tile calculation gets no coordinates
			// beyond the provider's extent.
			if(wgsTileBounds.MinY<MapBounds.MinY) wgsTileBounds.MinY=MapBounds.MinY;
			if(wgsTileBounds.MinX<MapBounds.MinX) wgsTileBounds.MinX=MapBounds.MinX;
			if(wgsTileBounds.MaxY>MapBounds.MaxY) wgsTileBounds.MaxY=MapBounds.MaxY;
			if(wgsTileBounds.MaxX>MapBounds.MaxX) wgsTileBounds.MaxX=MapBounds.MaxX;
			// The corner with MinX and MaxY gives the lower tile indices and MaxX with MinY the
			// higher ones, which the loops below need because they count upward from min to max.
			var min=TilingHelper.CalculateTileCoordinatesWgs84(wgsTileBounds.MinX, wgsTileBounds.MaxY, zoom);
			var max=TilingHelper.CalculateTileCoordinatesWgs84(wgsTileBounds.MaxX, wgsTileBounds.MinY, zoom);

			for(var y=min.Y; y<=max.Y; y++)
				for(var x=min.X; x<=max.X; x++) {
					// Builds zoom/x/y.png with the platform separator, e.g. 12\2200\1400.png on
					// Windows, as the tile's path inside the cache.
					var relativePath=String.Format(CultureInfo.InvariantCulture, "{1}{0}{2}{0}{3}.png", Path.DirectorySeparatorChar, zoom, x, y);
					var cachedFile=DiskCache.GetFullPathForTileInCache(this, relativePath);
					var currentTile=new GoogleWebMapTile(this, cachedFile, zoom, x, y);
					neededTiles.Add(currentTile);
				}
			return neededTiles;
		}
		#endregion

		/// <summary>
		/// Subtracted from the observer zoom before rounding to choose the tile level.
		/// </summary>
		private readonly double zoomFactorCorrection;

		private static readonly string[] tilesRootUrls={
														   "http://khm0.google.com/kh",
														   "http://khm1.google.com/kh",
														   "http://khm2.google.com/kh",
														   "http://khm3.google.com/kh",
													   };
	}
}
