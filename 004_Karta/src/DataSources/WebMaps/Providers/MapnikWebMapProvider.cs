/*
 * Provides OpenStreetMap Mapnik tiles by reusing the OSM skeletons for tiles and links. It
 * supplies only its name, its layer id, a zoom limit of 18 and three tile hosts.
 */
using System;
using Valtenor.Common.Props;

namespace Karta.DataSources.WebMaps.Providers {
	public class MapnikWebMapProvider : OsmHostedWebMapProviderSkeleton {
		#region Constructors
		public MapnikWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: base(userSettings, diskCache) {
			WebMapProviderName="OSM Mapnik";
		}
		#endregion

		#region IWebMapProvider Members
		public override int MaxZoom { get { return 18; } }
		protected override string OsmMapLayerId { get { return "B000FTF"; } }

		#endregion

		private Random rnd=new Random();

		/// <summary>
		/// Chooses one of the three tile hosts at random on each call to spread load.
		/// </summary>
		public override string GetLoadBalancedTilesRootUrl() {
			return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
		}

		public override string ToString() { return "OSM Mapnik"; }

		#region Private definitions
		private static readonly string[] tilesRootUrls={
														   "http://a.tile.openstreetmap.org",
														   "http://b.tile.openstreetmap.org",
														   "http://c.tile.openstreetmap.org",
													   };

		#endregion
	}
}
