/*
 * Provides OpenStreetMap cycle map tiles on top of the OSM skeletons. It supplies only its name,
 * its layer id, a maximum zoom of 18 and the three cycle tile hosts.
 */
using System;
using Valtenor.Common.Props;

namespace Karta.DataSources.WebMaps.Providers {
	public class OsmCycleMapWebMapProvider : OsmHostedWebMapProviderSkeleton {
		#region Constructors
		public OsmCycleMapWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: base(userSettings, diskCache) {
			WebMapProviderName="OSM Cycle Map";
		}
		#endregion

		#region IWebMapProvider Members
		public override int MaxZoom { get { return 18; } }
		protected override string OsmMapLayerId { get { return "00B0FTF"; } }
		#endregion

		private Random rnd=new Random();

		/// <summary>
		/// Each call picks one of the three hosts at random so tile requests are spread.
		/// </summary>
		public override string GetLoadBalancedTilesRootUrl() {
			return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
		}

		/// <summary>
		/// Returns a fixed label, independent of WebMapProviderName.
		/// </summary>
		public override string ToString() { return "OSM CycleMap"; }

		#region Private definitions
		private static readonly string[] tilesRootUrls={
														   "http://a.tile.opencyclemap.org/cycle",
														   "http://b.tile.opencyclemap.org/cycle",
														   "http://c.tile.opencyclemap.org/cycle",
													   };

		#endregion
	}
}
