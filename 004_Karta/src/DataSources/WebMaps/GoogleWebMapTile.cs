/*
 * Web map tile keyed by provider name, zoom, column and row joined by slashes. Its image URL
 * passes column, row and zoom as query parameters on the provider's load-balanced root.
 */
using System.Globalization;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Props;
using Valtenor.Common.Web;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Karta.Painting;


namespace Karta.DataSources.WebMaps {
	public class GoogleWebMapTile : CachedWebMapTile {
		private readonly string key;

		public GoogleWebMapTile(IWebMapProvider webMapProvider, string tileFileName, int zoomLevel, int tileX, int tileY)
			: base(webMapProvider, tileFileName, zoomLevel, tileX, tileY) {
			key = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}",
			                    WebMapProvider.WebMapProviderName, zoomLevel, tileX, tileY);
		}

		public override string Key {
			get { return key; }
		}

		public override string GetTileImageSourceUrl() {
			// The placeholders map {2} to TileX, {3} to TileY and {1} to ZoomLevel, so zoom 5,
			// column 17, row 11 yields x=17&y=11&z=5 after the fixed parameters.
			string mapUrl = string.Format(CultureInfo.InvariantCulture, "{0}?v=33&hl=sl&x={2}&y={3}&z={1}&s=Gali",
			                              WebMapProvider.GetLoadBalancedTilesRootUrl(),  ZoomLevel, TileX, TileY);
			return mapUrl;
		}
	}
}
