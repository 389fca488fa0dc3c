/*
 * Numeric helpers for projection code: longitude wrapping, a clamped arcsine, and the series
 * coefficients e0 to e3, which CalculateMl combines with a latitude to give meridian arc length.
 */
using System;

namespace Valtenor.SpatialReferencing.Transformations
{
	public static class ProjectionUtils
	{
		public const double Epsilon = 1e-10;
		/// <summary>
		/// Subtracts one full turn at most, so 4 becomes 4 − 2π ≈ −2.283. Results land in [−π, π]
		/// only for inputs within ±3π.
		/// </summary>
		public static double AdjustLon(double x) 
		{
			return (Math.Abs(x) < Math.PI) ? x : (x - (Math.Sign(x) * (2 * Math.PI)));
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Asinz")]
        public static double Asinz(double x)
        {
            // Clamps values just outside [−1, 1], such as rounding overshoot, so Asin returns ±π/2
            // rather than NaN.
            if (Math.Abs(x) > 1.0)
            {
                x = (x > 1.0) ? 1 : -1;
            }
            return Math.Asin(x);
        }

		public static double CalculateE0(double x) 
		{
			return 1.0 - 0.25 * x * (1.0 + x / 16.0 * (3.0 + 1.25 * x));
		}

		public static double CalculateE1(double x) 
		{
			return .375 * x * (1.0 + 0.25 * x * (1.0 + .46875 * x));
		}

		public static double CalculateE2(double x) 
		{
			return 0.05859375 * x * x * (1.0 + 0.75 * x);
		}

		public static double CalculateE3(double x) 
		{
			return x * x * x * (35.0 / 3072.0);
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Ml")]
        public static double CalculateMl(double e0, double e1, double e2, double e3, double phi)
        {
            return e0 * phi - e1 * Math.Sin(2.0 * phi) +
                   e2 * Math.Sin(4.0 * phi) - e3 * Math.Sin(6.0 * phi);
        }
	}
}
