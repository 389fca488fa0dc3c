using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Valtenor.Geometry
{
	/// <summary>
	/// Angle, distance, intersection, orientation and map scale helpers for 2-D geometry.
	/// Angles are in radians unless a method says otherwise; geographic coordinates are
	/// longitude/latitude in degrees.
	/// </summary>
	public static class GeometryUtils
	{
		/// <summary>
		/// The mean Earth radius in meters used by the approximate geodetic calculations.
		/// </summary>
		public const double EarthMeanRadius = 6371000.0;

		/// <summary>
		/// The equatorial circumference of the WGS84 ellipsoid in meters (2 * PI * 6378137).
		/// </summary>
		public const double EarthEquatorialCircumference = 2 * Math.PI * 6378137.0;

		/// <summary>
		/// The size of an OSM map tile in pixels.
		/// </summary>
		public const int OsmTileSize = 256;

		private const double MetersPerInch = 0.0254;

		public static double Deg2Rad(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		public static double Rad2Deg(double radians)
		{
			return radians * 180.0 / Math.PI;
		}

		/// <summary>
		/// Wraps the angle into [0, period): NormalizeAngle(-90, 360) = 270 and
		/// NormalizeAngle(3 * PI, 2 * PI) = PI.
		/// </summary>
		public static double NormalizeAngle(double angle, double period)
		{
			double result = angle % period;
			if (result < 0)
				result += period;
			// -tiny % period + period can round up to period itself.
			if (result >= period)
				result -= period;
			return result;
		}

		/// <summary>
		/// The signed difference angle2 - angle1 wrapped into [-period/2, period/2), so that
		/// DifferenceBetweenAngles(350, 10, 360) = 20 and DifferenceBetweenAngles(10, 350, 360) = -20.
		/// </summary>
		public static double DifferenceBetweenAngles(double angle1, double angle2, double period)
		{
			double half = period / 2;
			return NormalizeAngle(angle2 - angle1 + half, period) - half;
		}

		/// <summary>
		/// The angle in radians, in [0, 2*PI), between two segments at the corner where the first
		/// ends and the second starts, measured on the side given by the sign (the left side of
		/// the direction of travel for a positive sign, the right side for a negative one).
		/// A straight continuation gives PI.
		/// </summary>
		public static float CornerAngle(LineF2 segment1, LineF2 segment2, float sign)
		{
			double angle = Math.Atan2(segment2.DY, segment2.DX) - Math.Atan2(segment1.DY, segment1.DX);
			// from http://en.wikipedia.org/wiki/Polyline#Parallels_to_a_polyline
			if (sign >= 0)
				angle = Math.PI - angle;
			else
				angle = Math.PI + angle;
			return (float)NormalizeAngle(angle, Math.PI * 2);
		}

		/// <summary>
		/// The square of the distance of the point (x, y) from the segment (x1, y1)-(x2, y2), with
		/// the closest point on the segment. ClosestSegmentPoint is 0 when the closest point is the
		/// first end point, 1 when it is the second one and -1 when it lies inside the segment.
		/// </summary>
		public static SquareDistanceToSegmentResult SquareDistanceToSegment(
			float x1, float y1, float x2, float y2, float x, float y)
		{
			double dx = x2 - x1;
			double dy = y2 - y1;
			double lengthSquared = dx * dx + dy * dy;

			double t = 0;
			if (lengthSquared > 0)
				t = ((x - x1) * dx + (y - y1) * dy) / lengthSquared;

			double closestX;
			double closestY;
			int closestSegmentPoint;
			if (t <= 0)
			{
				closestX = x1;
				closestY = y1;
				closestSegmentPoint = 0;
			}
			else if (t >= 1)
			{
				closestX = x2;
				closestY = y2;
				closestSegmentPoint = 1;
			}
			else
			{
				closestX = x1 + t * dx;
				closestY = y1 + t * dy;
				closestSegmentPoint = -1;
			}

			double distX = x - closestX;
			double distY = y - closestY;
			return new SquareDistanceToSegmentResult(
				(float)(distX * distX + distY * distY), new PointD2(closestX, closestY), closestSegmentPoint);
		}

		/// <summary>
		/// The point where the segment (x1, y1)-(x2, y2) crosses the segment (x3, y3)-(x4, y4),
		/// end points included, or null when they do not meet or are parallel.
		/// </summary>
		public static IPointF2 SegmentsIntersection(
			float x1, float y1, float x2, float y2,
			float x3, float y3, float x4, float y4)
		{
			double d1x = x2 - x1;
			double d1y = y2 - y1;
			double d2x = x4 - x3;
			double d2y = y4 - y3;

			double denominator = d1x * d2y - d1y * d2x;
			if (Math.Abs(denominator) < 1e-12)
				return null;

			double ex = x3 - x1;
			double ey = y3 - y1;
			double t = (ex * d2y - ey * d2x) / denominator;
			double u = (ex * d1y - ey * d1x) / denominator;

			if (t < 0 || t > 1 || u < 0 || u > 1)
				return null;

			return new PointF2((float)(x1 + t * d1x), (float)(y1 + t * d1y));
		}

		/// <summary>
		/// Twice the signed area of the ring (shoelace formula); the ring is closed implicitly.
		/// Positive for counterclockwise rings in a Y-up coordinate system.
		/// </summary>
		public static double DoubleSignedArea(IPointF2List points)
		{
			int count = points.PointsCount;
			double sum = 0;
			for (int i = 0; i < count; i++)
			{
				float xa, ya, xb, yb;
				points.GetPoint(i, out xa, out ya);
				points.GetPoint((i + 1) % count, out xb, out yb);
				sum += (double)xa * yb - (double)xb * ya;
			}
			return sum;
		}

		/// <summary>
		/// True when the ring runs clockwise in a Y-up coordinate system (its signed area is
		/// negative); in a Y-down view system that is the counterclockwise order on screen.
		/// </summary>
		public static bool IsClockwise(IPointF2List points)
		{
			return DoubleSignedArea(points) < 0;
		}

		/// <summary>
		/// The points as "x1,y1 x2,y2 ..." in the invariant culture (for logging).
		/// </summary>
		public static string PointsToString(IPointF2List points)
		{
			if (points == null)
				return "null";
			StringBuilder s = new StringBuilder();
			points.ForEachPoint((i, x, y) =>
			{
				if (i > 0)
					s.Append(' ');
				s.AppendFormat(CultureInfo.InvariantCulture, "{0},{1}", x, y);
			});
			return s.ToString();
		}

		/// <summary>
		/// The great-circle (haversine) distance in meters between two points given as
		/// longitude/latitude in degrees, on a sphere of the mean Earth radius.
		/// </summary>
		public static double GeodeticDistanceApproximate(double lon1, double lat1, double lon2, double lat2)
		{
			double phi1 = Deg2Rad(lat1);
			double phi2 = Deg2Rad(lat2);
			double dPhi = phi2 - phi1;
			double dLambda = Deg2Rad(lon2 - lon1);
			double sinDPhi = Math.Sin(dPhi / 2);
			double sinDLambda = Math.Sin(dLambda / 2);
			double a = sinDPhi * sinDPhi + Math.Cos(phi1) * Math.Cos(phi2) * sinDLambda * sinDLambda;
			double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(Math.Max(0, 1 - a)));
			return EarthMeanRadius * c;
		}

		/// <summary>
		/// The signed area of a polygon ring of longitude/latitude points (degrees) on a sphere of
		/// the given radius, in the square units of the radius. The sign follows the ring
		/// orientation; callers take the absolute value.
		/// (Chamberlain and Duquette, "Some Algorithms for Polygons on a Sphere", JPL 2007.)
		/// </summary>
		public static double SphericalPolygonArea(double radius, IPointD2List points)
		{
			int count = points.PointsCount;
			if (count < 3)
				return 0;
			double sum = 0;
			for (int i = 0; i < count; i++)
			{
				double lon1, lat1, lon2, lat2;
				points.GetPoint(i, out lon1, out lat1);
				points.GetPoint((i + 1) % count, out lon2, out lat2);
				sum += Deg2Rad(lon2 - lon1) * (2 + Math.Sin(Deg2Rad(lat1)) + Math.Sin(Deg2Rad(lat2)));
			}
			return sum * radius * radius / 2.0;
		}

		/// <summary>
		/// The map scale denominator (1:N) of an OSM/web mercator zoom level at the given latitude
		/// (degrees) on a display with the given pixels per inch. The ground resolution is
		/// circumference * cos(latitude) / (256 * 2^zoom) meters per pixel.
		/// </summary>
		public static double OsmZoomLevelToMapScale(float zoomLevel, float latitude, float ppi)
		{
			double metersPerPixel = EarthEquatorialCircumference * Math.Cos(Deg2Rad(latitude))
				/ (OsmTileSize * Math.Pow(2, zoomLevel));
			return metersPerPixel * ppi / MetersPerInch;
		}

		/// <summary>
		/// The inverse of <see cref="OsmZoomLevelToMapScale"/>: the (fractional) zoom level that
		/// shows the map at the scale denominator at the given latitude (degrees) and ppi.
		/// </summary>
		public static double MapScaleToOsmZoomLevel(float mapScale, float latitude, float ppi)
		{
			double metersPerPixel = mapScale * MetersPerInch / ppi;
			return Math.Log(EarthEquatorialCircumference * Math.Cos(Deg2Rad(latitude))
				/ (OsmTileSize * metersPerPixel), 2);
		}

		/// <summary>
		/// Reads exactly expectedCount numbers (invariant culture) from a text in which they are
		/// separated by commas, semicolons or white space, optionally within parentheses.
		/// </summary>
		/// <exception cref="FormatException">The count or a number is wrong.</exception>
		internal static double[] ParseNumbers(string value, int expectedCount)
		{
			string text = value.Trim();
			if (text.StartsWith("(", StringComparison.Ordinal) && text.EndsWith(")", StringComparison.Ordinal))
				text = text.Substring(1, text.Length - 2);
			string[] parts = text.Split(new[] { ',', ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != expectedCount)
			{
				throw new FormatException(string.Format(
					CultureInfo.InvariantCulture, "Expected {0} numbers in '{1}'.", expectedCount, value));
			}
			List<double> numbers = new List<double>(expectedCount);
			foreach (string part in parts)
			{
				double number;
				if (!double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					throw new FormatException(string.Format(
						CultureInfo.InvariantCulture, "'{0}' is not a number in '{1}'.", part, value));
				}
				numbers.Add(number);
			}
			return numbers.ToArray();
		}
	}
}
