/*
 * Converts between map positions and maps.yahoo.com links and derives view bounds from them.
 * GetMapUrl places lat, lon and zoom after '#', so ExtractMapPositionFromUrl looks in the fragment
 * when the query lacks them. GetMapBoundsFromUrl feeds the result to the base class's
 * GetMapBounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Props;
using Valtenor.Common.Web;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Karta.DataSources.WebMaps.Providers {
	public class YahooMapsWebMapProvider : WebMapProviderBase {
		#region Constructors
		public YahooMapsWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: base(userSettings, diskCache) {
			WebMapProviderName="Yahoo Maps";
		}
		#endregion

		#region IWebMapProvider Members
		public override int Srid { get { return 3857; } }
		/// <summary>
		/// Zoom levels are limited to 2 through 18, against the base defaults of 0 and 17.
		/// </summary>
		public override int MinZoom { get { return 2; } }

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		public override string AttributionText {
			get { throw new NotImplementedException(); }
		}

		public override int MaxZoom { get { return 18; } }

		public override IMapObserver ExtractMapPositionFromUrl(Uri mapUri) {
			NameValueCollection parms=WebUtils.ParseQueryString(mapUri.Query);
			// A link such as maps.yahoo.com/#mvt=h&lat=40.7&lon=-74&zoom=12 has an empty query, so
			// the fragment is parsed instead, with its leading '#' removed.
			if(parms["lat"]==null) parms=WebUtils.ParseQueryString(mapUri.Fragment.TrimStart('#'));
			// All three values must be present, and zoom must be an integer.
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
			throw new NotImplementedException();
		}

		public override string GetLoadBalancedTilesRootUrl() {
			throw new NotImplementedException();
		}

		public override Bounds2 GetMapBoundsFromUrl(Uri url) {
			IMapObserver mapPosition=ExtractMapPositionFromUrl(url);
			if(mapPosition==null) return null;
			return GetMapBounds(mapPosition);
		}

		/// <summary>
		/// Zoom is rounded to a whole number, e.g. 7.6 becomes 8, so the link can be parsed back; a
		/// null position gives the site root.
		/// </summary>
		public override Uri GetMapUrl(IMapObserver mapPosition) {
			if(mapPosition!=null)
				return new Uri(String.Format(CultureInfo.InvariantCulture, "http://maps.yahoo.com/#mvt=h&lat={0}&lon={1}&zoom={2}", mapPosition.GetParameter<double>(MapObserverParameter.CenterLatitude), mapPosition.GetParameter<double>(MapObserverParameter.CenterLongitude), Math.Round(mapPosition.GetParameter<double>(MapObserverParameter.Zoom))));
			else return new Uri("http://maps.yahoo.com");
		}

		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public override List<CachedWebMapTile> ListNeededTiles(IMapProjectionSystem mapProjection) {
			throw new NotImplementedException();
		}
		#endregion
	}
}
