/*
 * Holds a geodetic datum, its ellipsoid and optional shift to WGS84, and converts points between
 * geodetic and earth-centred coordinates. ToWgs84 parses the comma-separated parameters, picks the
 * datum type from which parameters are nonzero, rescales seven-parameter values, then derives the
 * eccentricity constants the conversions read. A full shift runs GeodeticToGeocentric, this
 * datum's GeocentricToWgs84, the target's GeocentricFromWgs84, then GeocentricToGeodetic. Each
 * step overwrites the passed three-slot array in place, with longitude, latitude and height in
 * radians and metres-like units in slots 0 to 2.
 */
using System;
using System.Globalization;

namespace Valtenor.SpatialReferencing.Transformations {
	public class Datum : IDatum {
		const double SECS_TO_RAD = 4.84813681109536e-06;
		const double MAX_LATITUDE = Math.PI / 2;

		/// <summary>
		/// Type starts as Wgs84, becomes Param3 when any of the first three values is nonzero and
		/// Param7 when any of values 3 to 6 is nonzero; all zeros keep Wgs84, so no shift is
		/// applied. DeriveConstants must run after Ellipsoid is set.
		/// </summary>
		public static Datum ToWgs84(string datumCode, string ellipsoid, string toWgs84Params, string datumName) {
			Datum result = new Datum();
			result.DatumCode = datumCode;
			result.DatumName = datumName;
			result.DatumType = DatumType.Wgs84;
			result.Ellipsoid = Ellipsoids.GetEllipsoid(ellipsoid);
			result.DatumParams = ParseDatumParameters(toWgs84Params);
			if(result.DatumParams.Length > 0) {
				if(result.DatumParams[0] != 0 || result.DatumParams[1] != 0 || result.DatumParams[2] != 0) {
					result.DatumType = DatumType.Param3;
				}
				if(result.DatumParams.Length > 3) {
					if(result.DatumParams[3] != 0d|| result.DatumParams[4] != 0d || result.DatumParams[5] != 0 || result.DatumParams[6] != 0) {
						result.DatumType = DatumType.Param7;
						// Rotations are converted from arc seconds to radians and the scale from
						// parts per million to a factor, e.g. 3.5 becomes 1.0000035; this happens
						// only when Param7 is chosen.
						result.DatumParams[3] *= SECS_TO_RAD;
						result.DatumParams[4] *= SECS_TO_RAD;
						result.DatumParams[5] *= SECS_TO_RAD;
						result.DatumParams[6] = result.DatumParams[6] /1000000.0 + 1;
					}
				}
			}
			result.DeriveConstants();
			return result;
		}

		/// <summary>
		/// Uses the invariant culture so '.' is the decimal mark on any locale; a token that is not
		/// a number makes double.Parse throw.
		/// </summary>
		public static double[] ParseDatumParameters(string value) {
			string[] values = value.Split(',');
			double[] result = new double[values.Length];
			for(int i = 0; i < values.Length; i++) {
				result[i] = double.Parse(values[i], NumberStyles.Number, CultureInfo.InvariantCulture);
			}
			return result;
		}

        #region IDatum Members

        public string DatumCode {
			get; private set;
		}
		public DatumType DatumType {
			get; private set;
		}

		public double Es {
			get; private set;
		}
		public double E {
			get; private set;
		}
		public IEllipsoid Ellipsoid {
			get; private set;
		}
		public string DatumName {
			get; private set;
		}
		public double Ep2 {
			get; private set;
		}

		public double[] DatumParams {
			get; private set;
		}

		/// <summary>
		/// Longitude and latitude must have values or .Value throws; a missing height counts as 0.
		/// </summary>
		public void GeodeticToGeocentric(double?[] point) {
			double x_val = point[0].Value;
			double y_val = point[1].Value;
			double z_val = point[2] ??  0;
			// Latitudes up to 0.1% past a pole are snapped to it, e.g. 1.5716 becomes π/2;
			// anything further out throws.
			if (y_val < -MAX_LATITUDE && y_val > -1.001 * MAX_LATITUDE) {
				y_val = -MAX_LATITUDE;
			}
			else if (y_val > MAX_LATITUDE && y_val < 1.001 * MAX_LATITUDE) {
				y_val = MAX_LATITUDE;
			}
			else if (y_val < -MAX_LATITUDE || y_val > MAX_LATITUDE) {
				/*
				 *  Latitude out of range
				 */
				throw new System.InvalidOperationException("Latitude out of range");
			}

			// Longitudes above π are wrapped down one turn, e.g. 4.0 becomes about −2.283; values
			// below −π are kept.
			if (x_val > Math.PI) {
				x_val -= (2 * Math.PI);
			}
			double sinphi = Math.Sin(y_val);
			double cosphi = Math.Cos(y_val);
			double sinphiSq = sinphi * sinphi;
			// rn is the prime vertical radius of curvature; height is added along the normal, and
			// the polar component uses rn(1 − Es).
			double rn = Ellipsoid.SemimajorRadius / Math.Sqrt(1.0 - Es * sinphiSq);
			double x = (rn + z_val) * cosphi * Math.Cos(x_val);
			double y = (rn + z_val) * cosphi * Math.Sin(x_val);
			double z = ((rn * (1 - Es)) + z_val) * sinphi;
			point[0] = x;
			point[1] = y;
			point[2] = z;
		}

		/// <summary>
		/// Param3 adds the translation; Param7 applies a small-angle Helmert transform with a
		/// linearised rotation, the scale factor, then the translation. Other types leave the point
		/// unchanged. A temporary array is needed because each output reads all three inputs.
		/// </summary>
		public void GeocentricToWgs84(double?[] point) {
			if(DatumType == DatumType.Param3) {
				point[0] += DatumParams[0];
				point[1] += DatumParams[1];
				point[2] += DatumParams[2];
				return;
			}
			else if(DatumType == DatumType.Param7) {
				double Dx_BF = DatumParams[0];
				double Dy_BF = DatumParams[1];
				double Dz_BF = DatumParams[2];
				double Rx_BF = DatumParams[3];
				double Ry_BF = DatumParams[4];
				double Rz_BF = DatumParams[5];
				double M_BF  = DatumParams[6];

				double?[] result = new double?[3];
				result[0] = (M_BF * ((point[0] - (Rz_BF * point[1])) + (Ry_BF *point[2]))) + Dx_BF;
				result[1] = (M_BF * (( Rz_BF * point[0]) + point[1] - (Rx_BF *point[2]))) + Dy_BF;
				result[2] = (M_BF * ((-Ry_BF * point[0]) + (Rx_BF * point[1]) + point[2])) + Dz_BF;
				point[0] = result[0];
				point[1] = result[1];
				point[2] = result[2];
			}
		}

		/// <summary>
		/// Reverses GeocentricToWgs84 by subtracting the translation, dividing by the scale, then
		/// applying the transposed rotation, which undoes the linearised rotation to first order.
		/// </summary>
		public void GeocentricFromWgs84(double?[] point) {
			if (DatumType == DatumType.Param3) {
				point[0] -= DatumParams[0];
				point[1] -= DatumParams[1];
				point[2] -= DatumParams[2];
				return;
			}
			else if(DatumType == DatumType.Param7) {
				double Dx_BF = DatumParams[0];
				double Dy_BF = DatumParams[1];
				double Dz_BF = DatumParams[2];
				double Rx_BF = DatumParams[3];
				double Ry_BF = DatumParams[4];
				double Rz_BF = DatumParams[5];
				double M_BF  = DatumParams[6];

				double x_tmp = (point[0].Value - Dx_BF) / M_BF;
				double y_tmp = (point[1].Value - Dy_BF) / M_BF;
				double z_tmp = (point[2].Value - Dz_BF) / M_BF;
				point[0] = x_tmp + Rz_BF * y_tmp - Ry_BF * z_tmp;
				point[1] = -Rz_BF * x_tmp + y_tmp + Rx_BF * z_tmp;
				point[2] = Ry_BF * x_tmp - Rx_BF * y_tmp + z_tmp;
			}
		}

		/// <summary>
		/// Starts from a latitude estimate taken from the point's direction. Each pass recomputes
		/// height and a corrected latitude until the sine of the change is at most 1e-12 or 30
		/// passes have run.
		/// </summary>
		public void GeocentricToGeodetic(double?[] point) {
			int iterations = 0;
			double Convergence_Criteria = 1e-12;
			double Convergence_Criteria_Squared = Convergence_Criteria * Convergence_Criteria;
			int MAX_ITERATIONS = 30; //that's enough

			double lon;
			double lat;
			double height;
			double p;
			double r;
			double ct;
			double st;
			double rx;
			double rn;
			double rk;
			double cphi0;
			double sphi0;
			double cphi;
			double sphi;
			double sdphi;
			
			double x = point[0].Value;
			double y = point[1].Value;
			double z = point[2] ??  0;

			p = Math.Sqrt(x * x + y * y);
			r = Math.Sqrt(x * x + y * y + z * z);
			/* --------------------------------------------------------------
			    Compute longitude ; a bit of a special case for points near
			    the axis. 
			   -------------------------------------------------------------*/
			if (p / Ellipsoid.SemimajorRadius < Convergence_Criteria) {
				/* Point is near or on the polar axis.*/
				lon = 0.0;
				if (r / Ellipsoid.SemimajorRadius < Convergence_Criteria) {
					/* Point is at the center of the ellipsoid*/
					lat = Math.PI / 2.0;
					height = -Ellipsoid.SemiminorRadius;
					return;
				}
			}
			else {
				lon = Math.Atan2(y, x);
			}
			/* --------------------------------------------------------------
			    Compute lat.
			   -------------------------------------------------------------*/
			ct = z / r;
			// ct and st are the cosine and sine of the angle from the polar axis; rx turns them
			// into a first geodetic estimate.
			st = p / r;
			rx = 1.0 / Math.Sqrt(1.0 - Es * (2.0 - Es) * st * st);
			cphi0 = st * (1.0 - Es) * rx;
			sphi0 = ct * rx;

			/* --------------------------------------------------------------
			    Iterate to find height and lat.
			   -------------------------------------------------------------*/
			do {
				iterations++;
				rn = Ellipsoid.SemimajorRadius / Math.Sqrt(1.0 - Es * sphi0 * sphi0);
				height = p * cphi0 + z * sphi0 - rn * (1.0 - Es * sphi0 * sphi0);

				// rk is Es adjusted for height, so the next estimate allows for the point lying
				// off the surface.
				rk = Es * rn / (rn + height);
				rx = 1.0 / Math.Sqrt(1.0 - rk * (2.0 - rk) * st * st);
				cphi = st * (1.0 - rk) * rx;
				sphi = ct * rx;
				sdphi = sphi * cphi0 - cphi * sphi0;
				cphi0 = cphi;
				sphi0 = sphi;
			}
			while (sdphi * sdphi > Convergence_Criteria_Squared && iterations < MAX_ITERATIONS);

			// Taking the absolute cosine keeps the result within ±π/2, with the sign coming from
			// sphi.
			lat = Math.Atan(sphi / Math.Abs(cphi));

			point[0] = lon;
			point[1] = lat;
			point[2] = height;
		}

		/// <summary>
		/// For example, a = 2 and b = 1 give Es 0.75, E about 0.866 and Ep2 3.
		/// </summary>
		void DeriveConstants() {
			double a2 = Ellipsoid.SemimajorRadius * Ellipsoid.SemimajorRadius;
			double b2 = Ellipsoid.SemiminorRadius * Ellipsoid.SemiminorRadius;
			Es = (a2-b2)/a2;
			E = Math.Sqrt(Es);

			Ep2 = (a2-b2)/b2;
		}
		#endregion
	}
}
