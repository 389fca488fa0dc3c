/*
 * Reprojects a 2D point by passing a three-slot nullable array through a fixed chain: axes to
 * east-north-up, units to metres, inverse projection, source prime-meridian offset, datum shift,
 * destination offset, forward projection, units back, axes back. Height starts null, so datum
 * steps treat it as 0. Every stage changes the same array, so the order matters.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;

namespace Valtenor.SpatialReferencing.Transformations {
	public static class Proj4TransformUtils {
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public static PointD2 Transform(ISpatialReferenceSystem source, ISpatialReferenceSystem dest, IPointD2 point) {
			System.Nullable<double>[] result = new System.Nullable<double>[3];
			result[0] = point.X;
			result[1] = point.Y;
			if(source.Axis != "enu") {
				AdjustAxis(source, false, result);
			}
			if(source.ToMeter != null) {
				result[0] = result[0] * source.ToMeter.Value;
				result[1] = result[1] * source.ToMeter.Value;
			}
			source.Inverse(result);
			if(source.FromGreenwich != null) {
				result[0] = result[0] + source.FromGreenwich.Value;
			}
			result = DatumTransform(source.Datum, dest.Datum, result);
			if(dest.FromGreenwich != null) {
				result[0] = result[0] - dest.FromGreenwich.Value;
			}
			dest.Forward(result);
			if(dest.ToMeter != null) {
				result[0] = result[0] / dest.ToMeter.Value;
				result[1] = result[1] / dest.ToMeter.Value;
			}

			if(dest.Axis != "enu") {
				AdjustAxis(dest, true, result);
			}

			// Only X and Y are returned, so any height from the datum step is dropped.
			return new PointD2(result[0].Value, result[1].Value);
		}


		/* adjust axis */
		static void AdjustAxis(ISpatialReferenceSystem crs, bool denorm, System.Nullable<double>[] coords) {
			// Reads from a copy so that swapped slots are not overwritten before they are read.
			// When normalising "neu", 'n' in slot 0 moves to slot 1 and 'e' moves to slot 0;
			// denorm reverses the move. w, s and d flip the sign.
			System.Nullable<double>[] src = (System.Nullable<double>[])coords.Clone();
			for(int i = 0; i < 3; i++) {
				char pos = crs.Axis[i];
				int j = (pos == 'e' || pos == 'w') ? 0 : (pos == 'n' || pos == 's') ? 1 : 2;
				int from = denorm ? j : i;
				int to = denorm ? i : j;
				System.Nullable<double> t = src[from];

				switch(pos) {
					case 'e':
						coords[to] = t;
						break;
					case 'w':
						coords[to] = -t;
						break;
					case 'n':
						coords[to] = t;
						break;
					case 's':
						coords[to] = -t;
						break;
					case 'u':
						if(t != null) {
							coords[to] = t;
						}
						break;
					case 'd':
						if(t != null) {
							coords[to] = -t;
						}
						break;
					// Any letter other than e, w, n, s, u or d throws, and Axis needs at least
					// three characters.
					default:
						throw new System.InvalidOperationException();
				}
			}
		}

		/// <summary>
		/// Returns coords unchanged when either datum is null, they share a code, or either is
		/// NoDatum. Otherwise it goes through geocentric space only when the ellipsoids differ or
		/// either side has shift parameters.
		/// </summary>
		static System.Nullable<double>[] DatumTransform(IDatum source, IDatum dest, System.Nullable<double>[] coords) {
			if(source == null || dest == null) {
				return coords;
			}

			if(source.DatumCode == dest.DatumCode) {
				return coords;
			}

			if(source.DatumType == DatumType.NoDatum || dest.DatumType == DatumType.NoDatum) {
				return coords;
			}

			if(source.Es != dest.Es || source.Ellipsoid.SemimajorRadius != dest.Ellipsoid.SemimajorRadius || //Ellipsoids have different radii
				source.DatumType == DatumType.Param3 || source.DatumType == DatumType.Param7 || 
				dest.DatumType == DatumType.Param3 || dest.DatumType == DatumType.Param7) {
				source.GeodeticToGeocentric(coords);
				if(source.DatumType == DatumType.Param3 || source.DatumType == DatumType.Param7) {
					source.GeocentricToWgs84(coords);
				}
				if(dest.DatumType == DatumType.Param3 || dest.DatumType == DatumType.Param7) {
					dest.GeocentricFromWgs84(coords);
				}
				dest.GeocentricToGeodetic(coords);
			}
			return coords;
		}
	}
}
