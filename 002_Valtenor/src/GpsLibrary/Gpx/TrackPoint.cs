/*
 * Holds one GPX point independent of schema version, with each optional measurement as a nullable
 * value so that absent differs from zero. It acts as a map point through X, Y, Point and Bounds,
 * all read from Location. It also acts as a tagged object whose tags are a fixed set of GPX
 * element names, turned into text with the invariant culture.
 */
using System;
using System.Globalization;
using Valtenor.Geometry;
using Valtenor.OsmLibrary.Features;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// A waypoint, route point or track point. Location holds longitude as X and latitude as Y
	/// (WGS 84). The GPX element names (name, cmt, desc, src, type, sym, ele, time, fix, sat) can
	/// be read as tags.
	/// </summary>
	public class TrackPoint : ITrackPoint
	{
		/// <summary>
		/// Created on the first read of ElementInfo and reused afterwards, so every call returns
		/// the same object.
		/// </summary>
		private FeatureElementInfo elementInfo;

		public TrackPoint()
		{
		}

		/// <summary>
		/// Longitude comes first, matching X.
		/// </summary>
		public TrackPoint(double longitude, double latitude)
		{
			Location = new PointD2(longitude, latitude);
		}

		public decimal? AgeOfGpsData { get; set; }
		public string Comment { get; set; }
		public string Description { get; set; }
		public string DgpsId { get; set; }
		public double? Elevation { get; set; }
		public string FixType { get; set; }
		public decimal? GeoidHeight { get; set; }
		public decimal? HorizontalDilutionOfPrecision { get; set; }
		public Link Link { get; set; }
		public PointD2 Location { get; set; }
		public decimal? MagneticVariation { get; set; }
		public string Name { get; set; }
		public int? NumberOfSatellites { get; set; }
		public string PointType { get; set; }
		public decimal? PositionDilutionOfPrecision { get; set; }
		public string SourceOfData { get; set; }
		public string Symbol { get; set; }
		public DateTime? Time { get; set; }
		public decimal? VerticalDilutionOfPrecision { get; set; }

		#region IFeaturePointElement Members
		public double X
		{
			get { return Location.X; }
		}

		public double Y
		{
			get { return Location.Y; }
		}

		public PointD2 Point
		{
			get { return Location; }
		}

		public Bounds2 Bounds
		{
			// Bounds made from the single location.
			get { return new Bounds2(Location.X, Location.Y); }
		}

		public FeatureElementInfo ElementInfo
		{
			get
			{
				if (elementInfo == null)
				{
					elementInfo = new FeatureElementInfo("gpx point", this);
				}

				return elementInfo;
			}
		}
		#endregion

		#region ITaggedObject Members
		/// <summary>
		/// True whenever the value is not null, so an empty Name still counts as a tag. Unknown
		/// keys, or keys in other casing such as "Name", give false.
		/// </summary>
		public bool HasTag(string key)
		{
			return GetTagValue(key) != null;
		}

		public string GetTagValue(string key)
		{
			switch (key)
			{
				case "name":
					return Name;
				case "cmt":
					return Comment;
				case "desc":
					return Description;
				case "src":
					return SourceOfData;
				case "type":
					return PointType;
				case "sym":
					return Symbol;
				case "fix":
					return FixType;
				case "ele":
					// The invariant culture keeps a decimal point: 1234.5 gives "1234.5" even
					// where the current culture would write "1234,5".
					return Elevation.HasValue ? Elevation.Value.ToString(CultureInfo.InvariantCulture) : null;
				case "time":
					// "o" is the round-trip ISO 8601 form. It keeps fractional seconds and adds Z
					// or an offset depending on the value's DateTimeKind.
					return Time.HasValue ? Time.Value.ToString("o", CultureInfo.InvariantCulture) : null;
				case "sat":
					return NumberOfSatellites.HasValue ? NumberOfSatellites.Value.ToString(CultureInfo.InvariantCulture) : null;
				// Other fields, such as hdop or magvar, are not exposed as tags.
				default:
					return null;
			}
		}
		#endregion
	}
}
