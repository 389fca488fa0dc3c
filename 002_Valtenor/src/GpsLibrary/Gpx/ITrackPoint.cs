/*
 * Tagged point-feature contract for a GPX point: a location plus optional elevation, time, name,
 * description and symbol, and GPS quality fields such as fix type, satellite count, dilutions of
 * precision, geoid height and DGPS id. Nullable types mark values that can be absent.
 */
using System;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;

namespace Valtenor.GpsLibrary.Gpx
{
	public interface ITrackPoint : IFeaturePointElement, ITaggedObject
	{
		decimal? AgeOfGpsData { get; set; }
		string Comment { get; set; }
		string Description { get; set; }
		string DgpsId { get; set; }
		double? Elevation { get; set; }
		string FixType { get; set; }
		decimal? GeoidHeight { get; set; }
		decimal? HorizontalDilutionOfPrecision { get; set; }
		Link Link { get; set; }
		PointD2 Location { get; set; }
		decimal? MagneticVariation { get; set; }
		string Name { get; set; }
		int? NumberOfSatellites { get; set; }
		string PointType { get; set; }
		decimal? PositionDilutionOfPrecision { get; set; }
		string SourceOfData { get; set; }
		string Symbol { get; set; }
		DateTime? Time { get; set; }
		decimal? VerticalDilutionOfPrecision { get; set; }
	}
}
