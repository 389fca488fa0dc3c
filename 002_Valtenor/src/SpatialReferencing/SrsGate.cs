using System;

namespace Valtenor.SpatialReferencing
{
    /// <summary>
    /// Static access to the common systems for code that has no registry at hand. It serves the
    /// registry last given to <see cref="Initialize"/>, which every new <see cref="SrsRegistry"/>
    /// does.
    /// </summary>
    public static class SrsGate
    {
        private static volatile ISrsRegistry registry;

        public static void Initialize(ISrsRegistry srsRegistry)
        {
            registry = srsRegistry;
        }

        /// <summary>
        /// WGS 84 longitude/latitude in degrees (SRID 4326).
        /// </summary>
        /// <exception cref="InvalidOperationException">No registry has been given yet.</exception>
        public static ISpatialReferenceSystem Wgs84LonLat
        {
            get
            {
                ISrsRegistry current = registry;
                if (current == null)
                {
                    throw new InvalidOperationException("SrsGate has not been initialized with an SRS registry.");
                }
                return current.GetSrsBySrid(4326);
            }
        }
    }
}
