using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    /// <summary>
    /// The named datums of the built-in systems, with their published shifts to WGS84, and
    /// datums made from an ellipsoid and a Proj4 "towgs84" parameter list.
    /// </summary>
    public static class Datums
    {
        private static readonly Dictionary<string, IDatum> datums = CreateDatums();

        /// <exception cref="ArgumentException">The code is not known.</exception>
        public static IDatum GetDatum(string code)
        {
            IDatum datum;
            if (code == null || !datums.TryGetValue(code, out datum))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown datum '{0}'.", code), "code");
            }
            return datum;
        }

        /// <summary>
        /// Creates a datum on the given ellipsoid with three or seven comma-separated shift
        /// parameters (metres, arc-seconds, parts per million). The datum code combines both, so
        /// two datums are treated as the same only when ellipsoid and shift are the same.
        /// </summary>
        public static IDatum CreateDatum(string ellipsoid, string towgs84Params)
        {
            string code = string.Format(CultureInfo.InvariantCulture, "{0}+towgs84={1}", ellipsoid, towgs84Params);
            return Datum.ToWgs84(code, ellipsoid, towgs84Params, code);
        }

        private static Dictionary<string, IDatum> CreateDatums()
        {
            Dictionary<string, IDatum> result = new Dictionary<string, IDatum>(StringComparer.OrdinalIgnoreCase);
            result.Add("WGS84", Datum.ToWgs84("WGS84", "WGS84", "0,0,0", "WGS84"));
            // Ordnance Survey's published ETRS89/WGS84 -> OSGB36 Helmert parameters, negated into
            // the OSGB36 -> WGS84 direction (EPSG 1314, accurate to a few metres).
            result.Add("OSGB36", Datum.ToWgs84("OSGB36", "airy", "446.448,-125.157,542.060,0.1502,0.2470,0.8421,-20.4894", "Airy 1830"));
            return result;
        }
    }
}
