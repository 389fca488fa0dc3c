/*
 * Base class for web map tile providers. It holds the settings shared by the providers, the disk
 * cache and user settings passed in by subclasses, and GetMapBounds, which turns a map position
 * into the area it shows. Subclasses override the abstract members to describe the tiles and links
 * of a particular service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Props;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Karta.MapProjections.WebMercator;

namespace Karta.DataSources.WebMaps.Providers {
	public abstract class WebMapProviderBase:IWebMapProvider {
		#region IWebMapProvider Members
		public abstract int Srid { get; }

		public abstract string AttributionText { get; }

		public virtual Bounds2 MapBounds {
			get { return mapBounds; }
		}

		public bool OfflineMode {
			get { return offlineMode; }
			set { offlineMode=value; }
		}

		public virtual int MaxZoom { get { return 17; } }
		public virtual int MinZoom { get { return 0; } }
		public virtual bool IsTransparent { get { return false; } }

		public TimeSpan TileCachingInterval {
			get { return tileCachingInterval; }
			set { tileCachingInterval=value; }
		}

		public int ThrottlingInMilliseconds {
			get { return throttlingInMilliseconds; }
			set { throttlingInMilliseconds=value; }
		}

		public virtual string UserAgent {
			get { return null; }
		}

		public string WebMapProviderName {
			get { return webMapProviderName; }
			set { webMapProviderName=value; }
		}

		public abstract string GetLoadBalancedTilesRootUrl();

		public abstract Bounds2 GetMapBoundsFromUrl(Uri url);

		public abstract Uri GetMapUrl(IMapObserver mapPosition);

		public abstract IMapObserver ExtractMapPositionFromUrl(Uri mapUri);

		public abstract bool IsTileVisible(CachedWebMapTile tile, IMapProjectionSystem mapProjection);

		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public abstract List<CachedWebMapTile> ListNeededTiles(IMapProjectionSystem mapProjection);
		#endregion

		#region Private definitions
		/// <summary>
		/// Default extent of -179.99 to 180 on X and -89.5 to 89.5 on Y; the ListNeededTiles
		/// implementations clamp the visible area to it.
		/// </summary>
		private Bounds2 mapBounds=new Bounds2(-179.99, -89.5, 180, 89.5);

		bool offlineMode;
		/// <summary>
		/// Default throttle of 100 ms until a caller sets ThrottlingInMilliseconds.
		/// </summary>
		private int throttlingInMilliseconds=100;

		/// <summary>
		/// Caching is unlimited by default; OsmWebMapProviderSkeleton shortens it to seven days.
		/// </summary>
		TimeSpan tileCachingInterval=TimeSpan.MaxValue;

		readonly IUserSettings userSettings;

		private IWebMapTilesDiskCache diskCache;
		private string webMapProviderName;
		#endregion

		#region Constructors
		protected WebMapProviderBase(IUserSettings userSettings, IWebMapTilesDiskCache diskCache) {
			this.userSettings=userSettings;
			this.diskCache=diskCache;
		}
		#endregion

		#region Properties
		protected IWebMapTilesDiskCache DiskCache {
			get { return diskCache; }
		}

		protected IUserSettings UserSettings {
			get { return userSettings; }
		}
		#endregion

		#region Protected methods
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected Bounds2 GetMapBounds(IMapObserver observer) {
            // Uses a fixed virtual 1000 by 700 viewport, so the bounds are those of a view that
            // size around the observer, not of the actual window.
            WebMercatorProjection mapProjection = new WebMercatorProjection(userSettings, null);
            mapProjection.AssignToViewport(new Valtenor.Cartography.VirtualMapViewport(1000, 700));
            mapProjection.SetProjectionParameters(observer);
			// Unprojects the top-left and bottom-right pixel corners to map coordinates.
			PointD2 topLeft=mapProjection.Unproject(new Point2<int>(0, 0));
			PointD2 bottomRight=mapProjection.Unproject(new Point2<int>(1000, 700));
			var result=new Bounds2(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
			// The corners need not come back ordered min to max on each axis, so the box is
			// normalized before it is returned.
			result.Normalize();
			return result;
		}
		#endregion
	}
}
