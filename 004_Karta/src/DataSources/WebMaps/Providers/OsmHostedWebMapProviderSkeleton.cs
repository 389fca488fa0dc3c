/*
 * Adds the openstreetmap.org link format to the OSM tile skeleton and leaves subclasses to supply
 * the layer id written into it.
 */
using System;
using System.Globalization;
using Valtenor.Common.Props;
using Valtenor.MapProjections;

namespace Karta.DataSources.WebMaps.Providers {
	public abstract class OsmHostedWebMapProviderSkeleton : OsmWebMapProviderSkeleton {
		#region IWebMapProvider Members
		/// <summary>
		/// Writes lat, lon and zoom under the names that
		/// OsmWebMapProviderSkeleton.ExtractMapPositionFromUrl reads, with zoom rounded to a whole
		/// number; a null position still carries the layer id.
		/// </summary>
		public override Uri GetMapUrl(IMapObserver mapPosition) {
			if(mapPosition!=null)
				return new Uri(String.Format(CultureInfo.InvariantCulture, "http://www.openstreetmap.org/?lat={0}&lon={1}&zoom={2}&layers={3}", mapPosition.GetParameter<double>(MapObserverParameter.CenterLatitude), mapPosition.GetParameter<double>(MapObserverParameter.CenterLongitude), Math.Round(mapPosition.GetParameter<double>(MapObserverParameter.Zoom)), OsmMapLayerId));
			else return new Uri(String.Format(CultureInfo.InvariantCulture, "http://www.openstreetmap.org?layers={0}", OsmMapLayerId));
		}
		#endregion

		#region Constructors

		protected OsmHostedWebMapProviderSkeleton(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
			: base(userSettings, diskCache) { }

		#endregion
		#region Abstract methods/properties
		/// <summary>
		/// Layer id placed in the layers parameter of both link forms.
		/// </summary>
		protected abstract string OsmMapLayerId { get; }
		#endregion
	}
}
