/*
 * Web map tile fetched from a zoom/column/row path ending in .png under the provider's
 * load-balanced root, and keyed by provider name plus those three numbers.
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
	public class OsmWebMapTile : CachedWebMapTile {
		private readonly string key;

		public OsmWebMapTile(IWebMapProvider webMapProvider, string tileFileName, int zoomLevel, int tileX, int tileY)
			: base(webMapProvider, tileFileName, zoomLevel, tileX, tileY) {
			key = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}",
			                    WebMapProvider.WebMapProviderName, zoomLevel, tileX, tileY);
		}

		public override string Key {
			get { return key; }
		}

		public override string GetTileImageSourceUrl() {
			// Zoom 5, column 17, row 11 gives root/5/17/11.png.
			string mapUrl = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}.png", 
			                              WebMapProvider.GetLoadBalancedTilesRootUrl(), ZoomLevel, TileX, TileY);
			return mapUrl;
		}


		public override string ToString()
		{
			// The text is zoom/column/row followed by the creation time, which is what the
			// fetcher's log messages show for this tile.
			return string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2} ({3})", ZoomLevel, TileX, TileY, TileCreationTime);
		}
	}
}
