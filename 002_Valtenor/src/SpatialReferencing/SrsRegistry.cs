/*
 * Keeps the built-in spatial reference systems in two lookup tables, one keyed by numeric SRID and
 * one by SRS ID string. The constructor fills both through Register and then points SrsGate at
 * this instance. Unknown keys raise KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Srs;

namespace Valtenor.SpatialReferencing
{
    /// <summary>
    /// Holds the built-in systems: WGS 84 longitude/latitude (4326), Web Mercator (3857), OSGB 1936
    /// British National Grid (27700), MGI and Slovenia 1996 Slovene National Grids (3787, 3794).
    /// Creating it also opens <see cref="SrsGate"/> onto it.
    /// </summary>
    public class SrsRegistry : ISrsRegistry
    {
        private readonly Dictionary<int, ISpatialReferenceSystem> systemsBySrid = new Dictionary<int, ISpatialReferenceSystem>();
        /// <summary>
        /// Case is ignored, so "epsg:4326" finds a system registered as "EPSG:4326".
        /// </summary>
        private readonly Dictionary<string, ISpatialReferenceSystem> systemsBySrsId = new Dictionary<string, ISpatialReferenceSystem>(StringComparer.OrdinalIgnoreCase);

        public SrsRegistry(IMapProjectionFactory mapProjectionFactory)
        {
            Register(new SrsWgs84LonLat(mapProjectionFactory));
            Register(new SrsWebMercator());
            Register(new SrsOsgb1936(mapProjectionFactory));
            Register(new SrsMgiSloveneNatGrid());
            Register(new SrsSlovenia1996SloveneNatGrid(mapProjectionFactory));
            // This runs after every Register call, so SrsGate only receives this registry once it
            // is filled.
            SrsGate.Initialize(this);
        }

        public ISpatialReferenceSystem GetSrsBySrid(int srid)
        {
            ISpatialReferenceSystem srs;
            if (!systemsBySrid.TryGetValue(srid, out srs))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Unknown SRID {0}.", srid));
            }
            return srs;
        }

        public ISpatialReferenceSystem GetSrsBySrsId(string srsId)
        {
            ISpatialReferenceSystem srs;
            // Null is checked first because Dictionary.TryGetValue throws ArgumentNullException on
            // a null key, so every failed lookup here raises KeyNotFoundException instead.
            if (srsId == null || !systemsBySrsId.TryGetValue(srsId, out srs))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Unknown SRS ID '{0}'.", srsId));
            }
            return srs;
        }

        private void Register(ISpatialReferenceSystem srs)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so two systems sharing
            // an SRID or an SRS ID make the constructor fail.
            systemsBySrid.Add(srs.Srid, srs);
            systemsBySrsId.Add(srs.SrsId, srs);
        }
    }
}
