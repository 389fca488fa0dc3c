/*
 * Holds the shared tile logic for OpenStreetMap-style providers: Web Mercator tiles at zoom/x/y,
 * cached for seven days, with links parsed from lat, lon and zoom parameters. The tile level is
 * the observer zoom minus a correction read from user settings, rounded and clamped.
 * ListNeededTiles and IsTileVisible both use it, so listed tiles pass the visibility check.
 * Subclasses supply the tile hosts, the map link and the name.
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
	public abstract class OsmWebMapProviderSkeleton : WebMapProviderBase {
		#region Constructors

		protected OsmWebMapProviderSkeleton(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: base(userSettings, diskCache) {
			// Reads the correction with 0 passed as the default; when no settings object is given,
			// it stays 0.
			if(userSettings!=null) zoomFactorCorrection=userSettings.Get2("map.rendering.webmap.zoom-factor-correction", 0.0f);
			// Tiles are kept for seven days, instead of the base class's unlimited interval.
			TileCachingInterval=TimeSpan.FromDays(7);
		}
		#endregion

		#region IWebMapProvider Members
		public override int Srid { get { return 3857; } }

		public override string AttributionText {
			get { return "© OpenStreetMap contributors. Tiles: CC-BY-SA 2.0"; }
		}

		public override Bounds2 GetMapBoundsFromUrl(Uri url) {
			IMapObserver mapPosition=ExtractMapPositionFromUrl(url);
			if(mapPosition==null) return null;
			return GetMapBounds(mapPosition);
		}

		public override IMapObserver ExtractMapPositionFromUrl(Uri mapUri) {
			NameValueCollection parms=WebUtils.ParseQueryString(mapUri.Query);
			// All three parameters are needed; zoom is parsed as an integer, so zoom=12.5 throws
			// FormatException.
			if(parms["lat"]==null || parms["lon"]==null || parms["zoom"]==null) return null;

			double lat=double.Parse(parms["lat"], CultureInfo.InvariantCulture);
			double lon=double.Parse(parms["lon"], CultureInfo.InvariantCulture);
			int zoom=int.Parse(parms["zoom"], CultureInfo.InvariantCulture);
			var result=new MapObserver();
			result.SetParameter(MapObserverParameter.CenterLatitude, lat);
			result.SetParameter(MapObserverParameter.CenterLongitude, lon);
			result.SetParameter(MapObserverParameter.Zoom, (double)zoom);
			return result;
		}

		public override bool IsTileVisible(CachedWebMapTile tile, IMapProjectionSystem mapProjection) {
			// Uses the same level calculation as ListNeededTiles, so a tile listed for one zoom is
			// reported invisible once the view moves to another level.
			var zoom=(int)Math.Round(mapProjection.Observer.GetZoom()-zoomFactorCorrection);
			if(zoom<MinZoom) zoom=MinZoom;
			if(zoom>MaxZoom) zoom=MaxZoom;
			var gTile=(OsmWebMapTile)tile;
			if(zoom!=gTile.ZoomLevel) return false;
			return !mapProjection.GetProjectionForSrid(tile.Srid).IsHidden(tile.RasterBbox.Bounds);
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public override List<CachedWebMapTile> ListNeededTiles(IMapProjectionSystem mapProjection) {
			var neededTiles=new List<CachedWebMapTile>();
			if(!(mapProjection is WebMercatorProjection)) return neededTiles;
			WebMercatorProjection webMerProj=(WebMercatorProjection)mapProjection;

			var zoom=(int)Math.Round(mapProjection.Observer.GetZoom()-zoomFactorCorrection);
			if(zoom<MinZoom) zoom=MinZoom;
			if(zoom>MaxZoom) zoom=MaxZoom;

			var wgsTileBounds=new Bounds2(webMerProj.VisibleBounds);

			if(wgsTileBounds.MinY<MapBounds.MinY) wgsTileBounds.MinY=MapBounds.MinY;
			if(wgsTileBounds.MinX<MapBounds.MinX) wgsTileBounds.MinX=MapBounds.MinX;
			if(wgsTileBounds.MaxY>MapBounds.MaxY) wgsTileBounds.MaxY=MapBounds.MaxY;
			if(wgsTileBounds.MaxX>MapBounds.MaxX) wgsTileBounds.MaxX=MapBounds.MaxX;
			var min=TilingHelper.CalculateTileCoordinatesWgs84(wgsTileBounds.MinX, wgsTileBounds.MaxY, zoom);
			var max=TilingHelper.CalculateTileCoordinatesWgs84(wgsTileBounds.MaxX, wgsTileBounds.MinY, zoom);
			// Tile indices below zero or at or beyond maxTile are skipped below, so a view
			// touching the clamped edge asks for no tile outside the grid for that zoom.
			var maxTile=TilingHelper.MaxTileForZoom(zoom);

			for(var y=min.Y; y<=max.Y; y++)
				if(y>=0 && y<maxTile)
					for(var x=min.X; x<=max.X; x++)
						if(x>=0 && x<maxTile) {
							// The relative cache path is zoom/x/y.png with the platform separator,
							// e.g. 5/17/11.png.
							var relativePath=String.Format(CultureInfo.InvariantCulture, "{1}{0}{2}{0}{3}.png", Path.DirectorySeparatorChar, zoom, x, y);
							var cachedFile=DiskCache.GetFullPathForTileInCache(this, relativePath);
							var currentTile=new OsmWebMapTile(this, cachedFile, zoom, x, y);
							neededTiles.Add(currentTile);
						}
			return neededTiles;
		}
		#endregion

		#region Private definitions

		/// <summary>
		/// Subtracted from the observer zoom before rounding; with 0.4, zoom 10.8 becomes 10.4 and
		/// rounds to 10.
		/// </summary>
		private readonly double zoomFactorCorrection;
		#endregion
	}
}
