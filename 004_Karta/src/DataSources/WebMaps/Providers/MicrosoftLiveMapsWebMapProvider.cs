/*
 * Converts between map positions and maps.live.com links and derives view bounds from such a link.
 * ExtractMapPositionFromUrl reads what GetMapUrl writes: cp as lat~lon and lvl as zoom.
 * GetMapBoundsFromUrl passes that position to the base class's GetMapBounds.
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
	public class MicrosoftLiveMapsWebMapProvider : WebMapProviderBase {
		#region Constructors
		public MicrosoftLiveMapsWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: base(userSettings, diskCache) {
			WebMapProviderName="Microsoft Live Maps";
		}
		#endregion

		#region IWebMapProvider Members
		public override int Srid { get { return 3857; } }

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		public override string AttributionText {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Raises the zoom ceiling from the base default of 17 to 19.
		/// </summary>
		public override int MaxZoom { get { return 19; } }

		/// <summary>
		/// Reads lat, lon and zoom, or the cp (lat~lon) and lvl written by GetMapUrl, and returns null
		/// when the position or zoom is absent. A malformed value throws, and zoom must be a whole number.
		/// </summary>
		public override IMapObserver ExtractMapPositionFromUrl(Uri mapUri) {
			NameValueCollection parms=WebUtils.ParseQueryString(mapUri.Query);
			// lat, lon and zoom take precedence; lvl is read only when zoom is absent.
			string latText=parms["lat"], lonText=parms["lon"], zoomText=parms["zoom"]??parms["lvl"];
			if((latText==null || lonText==null) && parms["cp"]!=null) {
				// cp=47.6~-122.3 yields lat 47.6 and lon -122.3; a cp value without a tilde throws
				// on cp[1].
				string[] cp=parms["cp"].Split('~');
				latText=cp[0];
				lonText=cp[1];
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

		public override bool IsTileVisible(CachedWebMapTile tile, IMapProjectionSystem mapProjection) {
			throw new NotImplementedException();
		}

		public override string GetLoadBalancedTilesRootUrl() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns null for a link with no usable position; otherwise returns the area a 1000 by
		/// 700 view centered there would show.
		/// </summary>
		public override Bounds2 GetMapBoundsFromUrl(Uri url) {
			IMapObserver mapPosition=ExtractMapPositionFromUrl(url);
			if(mapPosition==null) return null;
			return GetMapBounds(mapPosition);
		}

		/// <summary>
		/// Zoom is rounded to a whole lvl, e.g. 14.4 becomes 14, to match the integer parse on the
		/// way back; a null position yields the site root.
		/// </summary>
		public override Uri GetMapUrl(IMapObserver mapPosition) {
			if(mapPosition!=null)
				return new Uri(String.Format(CultureInfo.InvariantCulture, "http://maps.live.com/default.aspx?cp={0}~{1}&lvl={2}", mapPosition.GetParameter<double>(MapObserverParameter.CenterLatitude), mapPosition.GetParameter<double>(MapObserverParameter.CenterLongitude), Math.Round(mapPosition.GetParameter<double>(MapObserverParameter.Zoom))));
			else return new Uri("http://maps.live.com");
		}

		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public override List<CachedWebMapTile> ListNeededTiles(IMapProjectionSystem mapProjection) {
			throw new NotImplementedException();
		}
		#endregion
	}
}
