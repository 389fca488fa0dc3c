/*
 * Describes one web tile map service: its SRID, bounds, zoom range, attribution, tile caching
 * interval, request throttling and user agent. It also translates between map positions and
 * service URLs. ListNeededTiles and IsTileVisible decide which CachedWebMapTile objects a given
 * projection needs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Karta.DataSources.WebMaps
{
    public interface IWebMapProvider
    {
        #region Properties

        int Srid { get; }

        string AttributionText { get; }

        Bounds2 MapBounds { get; }

        int MaxZoom { get; }

        int MinZoom { get; }

        bool IsTransparent { get; }

        /// <summary>
        /// OfflineMode is the only settable member here.
        /// </summary>
        bool OfflineMode { get; set; }

        TimeSpan TileCachingInterval { get; }

        /// <summary>
        /// Throttling is an int count of milliseconds, unlike the TimeSpan caching interval.
        /// </summary>
        int ThrottlingInMilliseconds { get; }

        string UserAgent { get; }

        string WebMapProviderName { get; }

        #endregion

        #region Functions

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings")]
        string GetLoadBalancedTilesRootUrl();

        Bounds2 GetMapBoundsFromUrl(Uri url);

        Uri GetMapUrl(IMapObserver mapPosition);

        IMapObserver ExtractMapPositionFromUrl(Uri mapUri);

        bool IsTileVisible(CachedWebMapTile tile, IMapProjectionSystem mapProjection);

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        List<CachedWebMapTile> ListNeededTiles(IMapProjectionSystem mapProjection);

        #endregion
    }
}
