/*
 * Built-in WGS 84 longitude/latitude system on the WGS84 datum, with SRID and EPSG code 4326.
 * Forward turns radians into degrees and Inverse turns degrees into radians, in place on the first
 * two coordinates. It also gives a spherical approximation of a degree offset in metres and a
 * default map projection from the injected factory.
 */
using System;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
	public class SrsWgs84LonLat : BuiltInSrsBase
	{
		readonly IMapProjectionFactory mapProjectionFactory;

		public SrsWgs84LonLat(IMapProjectionFactory mapProjectionFactory)
			: base(Datums.GetDatum("WGS84"))
		{
			this.mapProjectionFactory = mapProjectionFactory;
		}

		#region ISpatialReferenceSystem Members

		public override int? EpsgCode
		{
			get { return 4326; }
		}

		public override int Srid
		{
			get { return 4326; }
		}

		public override string SrsId
		{
			get { return "EPSG:4326"; }
		}

		public override string SrsName
		{
			get { return "WGS 84"; }
		}

		public override void Initialize()
		{
			// do nothing
		}

		/// <summary>
		/// Only elements 0 and 1 change; a null in either makes .Value throw
		/// InvalidOperationException.
		/// </summary>
		public override void Inverse(double?[] coords)
		{
			coords[0] = GeometryUtils.Deg2Rad(coords[0].Value);
			coords[1] = GeometryUtils.Deg2Rad(coords[1].Value);
		}

		public override void Forward(double?[] coords)
		{
			coords[0] = GeometryUtils.Rad2Deg(coords[0].Value);
			coords[1] = GeometryUtils.Rad2Deg(coords[1].Value);
		}

		public override IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset)
		{
			// 
			// this is only an approximation
			// 
			// d = R * PI/180
			// 
			// where
			// 
			// d is the distance in meters
			// R is radius in meters
			// 

			double cos = Math.Cos(GeometryUtils.Deg2Rad(location.Y));
			// The constant is R times pi over 180 with R equal to 6,371,000 m. At latitude 60 the
			// cosine is 0.5, so an offset of (1, 1) degree gives about (55597, 111195) metres.
			double metersNorth = 111194.92664455873d * offset.Y;
			return new PointD2(
				111194.92664455873d * offset.X * cos,
				metersNorth);
		}

		public override IMapProjectionSystem CreateDefaultMapProjection()
		{
			// The projection is created by the factory for every call.
			return mapProjectionFactory.CreateProjection(3857);
		}

		#endregion
	}
}
