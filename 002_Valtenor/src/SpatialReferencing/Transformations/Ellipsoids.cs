using System;
using System.Collections.Generic;
using System.Globalization;

namespace Valtenor.SpatialReferencing.Transformations
{
	/// <summary>
	/// The ellipsoids the built-in systems use, with their published constants, looked up by their
	/// Proj4 code regardless of case.
	/// </summary>
	public static class Ellipsoids
	{
		private static readonly Dictionary<string, IEllipsoid> ellipsoids = CreateEllipsoids();

		/// <exception cref="ArgumentException">The code is not known.</exception>
		public static IEllipsoid GetEllipsoid(string code)
		{
			IEllipsoid ellipsoid;
			if (code == null || !ellipsoids.TryGetValue(code, out ellipsoid))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown ellipsoid '{0}'.", code), "code");
			}
			return ellipsoid;
		}

		private static Dictionary<string, IEllipsoid> CreateEllipsoids()
		{
			Dictionary<string, IEllipsoid> result = new Dictionary<string, IEllipsoid>(StringComparer.OrdinalIgnoreCase);
			// a = 6378137 m, 1/f = 298.257223563 (NIMA TR8350.2)
			result.Add("WGS84", Ellipsoid.FromInverseFlattening("WGS84", "WGS 84", 6378137.0, 298.257223563));
			// a = 6378137 m, 1/f = 298.257222101 (IUGG 1979)
			result.Add("GRS80", Ellipsoid.FromInverseFlattening("GRS80", "GRS 1980", 6378137.0, 298.257222101));
			// a = 6377397.155 m, 1/f = 299.1528128 (EPSG 7004)
			result.Add("bessel", Ellipsoid.FromInverseFlattening("bessel", "Bessel 1841", 6377397.155, 299.1528128));
			// a = 6377563.396 m, b = 6356256.909 m (Ordnance Survey, EPSG 7001)
			result.Add("airy", new Ellipsoid("airy", "Airy 1830", 6377563.396, 6356256.909));
			return result;
		}
	}
}
