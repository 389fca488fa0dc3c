/*
 * Defines the map tile sources, each a subclass of OsmWebMapProviderSkeleton that passes the user
 * settings and tile disk cache to its base and sets WebMapProviderName in its constructor. Most
 * sources also supply a credit string, a transparency flag and a list of tile server roots.
 * GetLoadBalancedTilesRootUrl spreads requests by picking one root at random on every call, using
 * a Random owned by the instance. WebMapProviderName matters beyond display:
 * WebMapTilesDiskCache.GetFullPathForTileInCache uses it as the provider's folder under the
 * WebTiles directory. The custom and offline providers take their name from the caller, and the
 * offline one has no servers at all, so it sets OfflineMode and refuses to give a root.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Props;
using Valtenor.MapProjections;
using Karta.DataSources.WebMaps;

namespace Karta.DataSources.WebMaps.Providers
{
    #region TilesRoot string[] must be equal. GetLoadBalancedTilesRootUrl() depends on it! Check it!

    /// <summary>
    /// Name and server list come from the caller instead of being built in. AttributionText and
    /// IsTransparent are not overridden, so both keep the values of OsmWebMapProviderSkeleton.
    /// </summary>
    public class CustomOsmWebMapProvider : OsmWebMapProviderSkeleton
    {
        /// <summary>
        /// Holds a reference to the caller's array rather than a copy, so later edits to that array
        /// change which roots can be returned.
        /// </summary>
        private readonly string[] tilesRootUrls;

        /// <summary>
        /// Used only to choose a root index. This class differs from the others because its root
        /// list is per instance rather than static.
        /// </summary>
        private Random rnd = new Random();

        /// <summary>
        /// base(userSettings, diskCache) runs before this body, so the name is assigned after the
        /// skeleton has done its own setup.
        /// </summary>
        public CustomOsmWebMapProvider(string providerName, string[] tilesRootUrls, IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            this.tilesRootUrls = tilesRootUrls;
            // This name also becomes the cache folder under WebTiles, so two custom providers
            // built with the same name read and write the same cached tiles.
            WebMapProviderName = providerName;
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            // Next(n) returns a value from 0 to n-1 with equal chance, so with three roots each is
            // chosen about a third of the time. An empty array makes Next(0) return 0, and the
            // index then throws IndexOutOfRangeException. A null array throws
            // NullReferenceException when Length is read.
            return this.tilesRootUrls[rnd.Next(this.tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the caller's name, so for this class ToString and WebMapProviderName always give
        /// the same text.
        /// </summary>
        public override string ToString()
        {
            return WebMapProviderName;
        }
    }

    /// <summary>
    /// Transparent overlay Hiking map with hillshading
    /// </summary>
    public class HikeBikeHillshadingWebMapProvider : OsmWebMapProviderSkeleton
    {
        /// <summary>
        /// Static, so all instances share it. With a single entry, Next(1) always returns 0 and
        /// every request goes to the same root.
        /// </summary>
        private static readonly string[] tilesRootUrls = {
                                                             "http://toolserver.org/~cmarqu/hill",
                                                         };

        private Random rnd = new Random();

        public HikeBikeHillshadingWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // Sets the cache folder name. ToString below returns the same text, but the two are
            // separate literals and have to be edited together to stay equal.
            WebMapProviderName = "HikeBikeMap (hillshading)";
        }

        public override string AttributionText
        {
            get
            {
                // Credit text shown for these tiles. HikeBikeWebMapProvider returns the identical
                // string.
                return "© OpenStreetMap contributors. Tiles courtesy of hikebikemap.de";
            }
        }

        public override bool IsTransparent
        {
            // True because these tiles are meant to be drawn over a base layer, as the summary
            // states, unlike the plain HikeBike provider below.
            get { return true; }
        }

        /// <summary>
        /// Chooses from the shared static list using this instance's own generator, so separate
        /// instances draw independently from the same roots.
        /// </summary>
        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "HikeBikeMap (hillshading)";
        }
    }

#pragma warning disable 1591
    /// <summary>
    /// Turns off the compiler warning for public members without XML comments for all the classes
    /// that follow. It is not restored later in this file.
    /// </summary>
    public class HikeBikeWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                            "http://toolserver.org/tiles/hikebike",
                                                        };

        private Random rnd = new Random();

        public HikeBikeWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // Same text as ToString, so the cache folder and the displayed name agree for this
            // provider.
            WebMapProviderName = "HikeBikeMap";
        }

        public override string AttributionText
        {
            get
            {
                return "© OpenStreetMap contributors. Tiles courtesy of hikebikemap.de";
            }
        }

        public override bool IsTransparent
        {
            // False, so this is a base map. The hillshading provider above has the same credit
            // text but is transparent.
            get { return false; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "HikeBikeMap";
        }
    }

    public class LonviaCyclingWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                            "http://tile.waymarkedtrails.org/cycling",
                                                        };

        private Random rnd = new Random();

        public LonviaCyclingWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // The cache folder name has a space, while ToString returns "LonviaCycling" without
            // one. Any lookup that matches one value will not match the other.
            WebMapProviderName = "Lonvia Cycling";
        }

        public override string AttributionText
        {
            get
            {
                return "© OpenStreetMap contributors. Tiles courtesy of cycling.waymarkedtrails.org";
            }
        }

        public override bool IsTransparent
        {
            // True: like the hiking overlay, these tiles are layered over another map.
            get { return true; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            // A single root, so the random pick always lands on index 0. The call is kept so the
            // class has the same shape as the multi-root providers.
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "LonviaCycling";
        }
    }

    public class LonviaHikingWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                            "http://tile.waymarkedtrails.org/hiking",
                                                        };

        private Random rnd = new Random();

        public LonviaHikingWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // As with the cycling provider, this name has a space and ToString does not, so the
            // cache folder and the displayed text differ.
            WebMapProviderName = "Lonvia Hiking";
        }

        public override string AttributionText
        {
            get
            {
                return "© OpenStreetMap contributors. Tiles courtesy of hiking.waymarkedtrails.org";
            }
        }

        public override bool IsTransparent
        {
            // Transparent, so this provider can be combined with a base map such as the opaque
            // ones in this file.
            get { return true; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "LonviaHiking";
        }
    }

    public class MapnikBlackWhiteWebMapProvider : OsmWebMapProviderSkeleton
    {
        /// <summary>
        /// Two roots, so each call picks either one with probability one half. The picks are
        /// independent, so a run of requests is not a strict alternation.
        /// </summary>
        private static readonly string[] tilesRootUrls = {
                                                             "http://a.www.toolserver.org/tiles/bw-mapnik",
                                                             "http://b.www.toolserver.org/tiles/bw-mapnik",
                                                         };

        private Random rnd = new Random();

        public MapnikBlackWhiteWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // Used for the cache folder. ToString returns "Mapnik Black&White", so the two texts
            // differ in wording.
            WebMapProviderName = "Mapnik Black and White";
        }

        public override string AttributionText
        {
            get
            {
                return "© OpenStreetMap contributors. Tiles courtesy of www.toolserver.org";
            }
        }

        public override bool IsTransparent
        {
            get { return false; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "Mapnik Black&White";
        }
    }

    /// <summary>
    /// Only stops code analysis from flagging the spelling of the class name. It has no effect at
    /// run time.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oepnvkarte")]
    public class OepnvkarteWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                             "http://tile.memomaps.de/tilegen",
                                                         };

        private Random rnd = new Random();

        public OepnvkarteWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // The name contains a non-ASCII letter and becomes a directory name under WebTiles, so
            // the file system must accept it for tiles to be cached.
            WebMapProviderName = "Öpnvkarte";
        }

        public override string AttributionText
        {
            get
            {
                return "© OpenStreetMap contributors. Tiles courtesy of Öpnvkarte";
            }
        }

        public override bool IsTransparent
        {
            get { return false; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "Öpnvkarte";
        }
    }

    #endregion

    /// <summary>
    /// Offline WebMap is static and can not provide online url.
    /// It is suitable for the tiles which are stored on device.
    /// There is no Web Url access as in typical online WebMap providers.
    /// </summary>
    public class OfflineWebMapProvider : OsmWebMapProviderSkeleton
    {
        /// <summary>
        /// providerName is the only link to stored tiles. It names the folder under WebTiles where
        /// WebMapTilesDiskCache resolves this provider's files.
        /// </summary>
        public OfflineWebMapProvider(string providerName, IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // ToString returns this same caller-supplied name, as in the custom provider.
            WebMapProviderName = providerName;
            
            // There are no online tile server, its an offline WebMap provider! :)
            OfflineMode = true;
        }

        #region Implementation of IWebMapProvider

        public override string GetLoadBalancedTilesRootUrl()
        {
            // Throws on every call because this class has no root list. Any code that asks this
            // provider for a server gets NotSupportedException.
            throw new NotSupportedException();
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        #endregion

        public override string ToString()
        {
            return WebMapProviderName;
        }
    }

    /// <summary>
    /// OpenPtMap custom map provider
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Pt")]
    public class OpenPtMapWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                             "http://www.openptmap.org/tiles",
                                                         };

        /// <summary>
        /// Picks among a one-entry list, so the result never varies. It still follows the same
        /// random-index pattern as the others.
        /// </summary>
        private Random rnd = new Random();

        public OpenPtMapWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            WebMapProviderName = "OpenPtMap";
        }

        public override string AttributionText
        {
            // Credit string in a one-line getter. Its behaviour is the same as the multi-line
            // getters elsewhere.
            get { return "© OpenStreetMap contributors. Tiles courtesy of www.openptmap.org"; }
        }

        public override bool IsTransparent
        {
            // Opaque base map, so no other layer is expected to show through it.
            get { return false; }
        }

        #region Implementation of IWebMapProvider

        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        #endregion

        public override string ToString()
        {
            return "OpenPtMap";
        }
    }

    public class OpenSeaMapWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                            "http://tiles.openseamap.org/seamark",
                                                        };

        private Random rnd = new Random();

        public OpenSeaMapWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // Name and ToString text match, so the cache folder and the displayed text agree.
            WebMapProviderName = "OpenSeaMap";
        }

        public override string AttributionText
        {
            get
            {
                return "© OpenStreetMap contributors. Tiles courtesy of OpenSeaMap";
            }
        }

        public override bool IsTransparent
        {
            // True: sea-mark tiles are transparent and meant to sit over another map.
            get { return true; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "OpenSeaMap";
        }
    }

    public class StamenTonerWebMapProvider : OsmWebMapProviderSkeleton
    {
        /// <summary>
        /// Four roots: Next(4) yields 0 to 3, so each host serves about a quarter of calls. Adding
        /// a host needs only a new entry, because Length sets the range.
        /// </summary>
        private static readonly string[] tilesRootUrls = {
                                                             "http://a.tile.stamen.com/toner",
                                                             "http://b.tile.stamen.com/toner",
                                                             "http://c.tile.stamen.com/toner",
                                                             "http://d.tile.stamen.com/toner",
                                                         };

        private Random rnd = new Random();

        public StamenTonerWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // Name and ToString agree here, unlike the terrain provider below.
            WebMapProviderName = "Stamen Toner";
        }

        public override string AttributionText
        {
            get
            {
                // The same credit text is returned by all three providers that share these
                // four-host patterns.
                return "Map tiles by Stamen Design, under CC BY 3.0. Data by OpenStreetMap, under CC BY SA";
            }
        }

        public override bool IsTransparent
        {
            get { return false; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "Stamen Toner";
        }
    }

    public class StamenTerrainWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                             "http://a.tile.stamen.com/terrain",
                                                             "http://b.tile.stamen.com/terrain",
                                                             "http://c.tile.stamen.com/terrain",
                                                             "http://d.tile.stamen.com/terrain",
                                                         };

        private Random rnd = new Random();

        public StamenTerrainWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // The cache folder name includes the parenthetical, but ToString returns only "Stamen
            // Terrain". Code comparing the two texts will not find them equal.
            WebMapProviderName = "Stamen Terrain (USA only)";
        }

        public override string AttributionText
        {
            get
            {
                return "Map tiles by Stamen Design, under CC BY 3.0. Data by OpenStreetMap, under CC BY SA";
            }
        }

        public override bool IsTransparent
        {
            get { return false; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            // Same four-way random choice as the toner provider, over its own static list of
            // terrain roots.
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "Stamen Terrain";
        }
    }

    public class StamenWatercolorWebMapProvider : OsmWebMapProviderSkeleton
    {
        private static readonly string[] tilesRootUrls = {
                                                             "http://a.tile.stamen.com/watercolor",
                                                             "http://b.tile.stamen.com/watercolor",
                                                             "http://c.tile.stamen.com/watercolor",
                                                             "http://d.tile.stamen.com/watercolor",
                                                         };

        private Random rnd = new Random();

        public StamenWatercolorWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // Matches ToString, so this provider's cache folder and display text are the same.
            WebMapProviderName = "Stamen Watercolor";
        }

        public override string AttributionText
        {
            get
            {
                return "Map tiles by Stamen Design, under CC BY 3.0. Data by OpenStreetMap, under CC BY SA";
            }
        }

        public override bool IsTransparent
        {
            get { return false; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            // Each call draws a new index, so tiles of one view can come from different hosts.
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return "Stamen Watercolor";
        }
    }

    public class TransportWebMapProvider : OsmWebMapProviderSkeleton
    {
        /// <summary>
        /// Two roots, each chosen with probability one half on every call.
        /// </summary>
        private static readonly string[] tilesRootUrls = {
                                                             "http://a.tile2.opencyclemap.org/transport",
                                                             "http://b.tile2.opencyclemap.org/transport",
                                                         };

        private Random rnd = new Random();

        public TransportWebMapProvider(IUserSettings userSettings, IWebMapTilesDiskCache diskCache)
            : base(userSettings, diskCache)
        {
            // Same text as ToString, so the cache folder and displayed name agree.
            WebMapProviderName = "Transport";
        }

        public override string AttributionText
        {
            get
            {
                // Credit string unique to this provider, with a licence wording unlike the other
                // credits.
                return "© OpenStreetMap contributors. Tiles: CC-BY-SA 2.0";
            }
        }

        public override bool IsTransparent
        {
            get { return false; }
        }

        public override string GetLoadBalancedTilesRootUrl()
        {
            // Random choice between the two static roots, drawn with this instance's generator.
            return tilesRootUrls[rnd.Next(tilesRootUrls.Length)];
        }

        public override Uri GetMapUrl(IMapObserver mapPosition)
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            // Display text. Because it is a separate literal from the name set in the constructor,
            // changing one without the other makes them differ.
            return "Transport";
        }
    }
}
