/*
 * Holds the parts of a Lambert azimuthal equal-area mapping around a center supplied by the
 * observer. SetProjectionParameters passes the observer to the base class, then reads two observer
 * values into an integer view offset, which ViewOffset also exposes, and finally calls the empty
 * RecalculateViewParameters. ConvertMapToViewNormalPoint evaluates the projection formula for one
 * point, reading the center from the observer on each call. It returns coordinates on a
 * unit-sphere scale, not pixels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;

namespace Karta.MapProjections {
	public class LambertAzimuthalEqualAreaProjection : MapProjectionBase {

		/// <summary>
		/// Pixel offset written by SetProjectionParameters or directly through ViewOffset;
		/// whichever writes last wins.
		/// </summary>
		private Point2<Int32> viewOffset;


		public LambertAzimuthalEqualAreaProjection() : base( 0, 0 ) {
			this.RecalculateViewParameters();
		} // Constructor


		#region Public Methods

		public override MapProjectionFlags ProjectionType {
			[SuppressMessage( "Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations" )]
			get { throw new NotImplementedException(); }
		}


		public Point2<Int32> ViewOffset {
			get { return this.viewOffset; }
			set { this.viewOffset = value; }
		} // ViewOffset


		public override void SetProjectionParameters( IMapObserver observer ) {
			// Runs first so that the reads below, which go through this.Observer rather than the
			// argument, see the state the base call leaves.
			base.SetProjectionParameters( observer );

			// The double values are cast to Int32, which truncates toward zero: 12.9 becomes 12
			// and −12.9 becomes −12.
			this.viewOffset = new Point2<Int32>(
				(Int32)this.Observer.GetParameter<Double>( 12 ),
				(Int32)this.Observer.GetParameter<Double>( 13 ) );

			this.RecalculateViewParameters();
		}


		public override IMapProjectionSystem CreateCopy( IMapViewport forViewport ) {
			throw new NotImplementedException();
		}


		public override IMapProjection GetProjectionForSrid( Int32 coordinateSrid ) {
			throw new NotImplementedException();
		}


		public override PointF2 Project( IPointD2 mapCoords ) {
			throw new NotImplementedException();
		}


		public override IPointF2List Project( IPointD2List mapPoints ) {
			throw new NotImplementedException();
		}


		public override IPointF2List Project( IPointD2List mapPoints, Double tolerance ) {
			throw new NotImplementedException();
		}


		public override PointD2 Unproject( Point2<Int32> viewCoords ) {
			throw new NotImplementedException();
		}


		public override PointD2 Unproject( IPointF2 viewCoords ) {
			throw new NotImplementedException();
		}


		public override IMapNavigator CreateNavigator() {
			throw new NotImplementedException();
		}


		public override IGeometryBounds GetMapClippingBounds() {
			throw new NotImplementedException();
		}


		public override IPrintingBounds CreatePrintingBounds() {
			throw new NotImplementedException();
		}


		public override Boolean IsHidden( Bounds2 mapArea ) {
			throw new NotImplementedException();
		}


		public override Boolean IsHidden( IPointD2 mapPoint ) {
			throw new NotImplementedException();
		}


		public override Boolean IsHidden( IPointD2 mapPoint, Double radius ) {
			throw new NotImplementedException();
		}


		public override BitmapGeorefData ConstructBitmapGeoref( ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService ) {
			throw new NotImplementedException();
		}


		public override IList<MapProjectionParameter> FetchProjectionParameters( IMapObserver observer ) {
			throw new NotImplementedException();
		}

		#endregion


		#region Non-Public Methods

		protected sealed override void RecalculateViewParameters() {
		}


		[SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode" )]
		private PointD2 ConvertMapToViewNormalPoint( IPointD2 mapCoords ) {
			// Center latitude and longitude in degrees, read on every call rather than stored.
			Double centerLat = this.Observer.GetParameter<Double>( 10 );
			Double centerLon = this.Observer.GetParameter<Double>( 11 );

			Double sinLat0Rad = Math.Sin( GeometryUtils.Deg2Rad( centerLat ) );
			Double cosLat0Rad = Math.Cos( GeometryUtils.Deg2Rad( centerLat ) );
			// mapCoords.Y feeds these sine and cosine terms, while mapCoords.X minus centerLon
			// feeds the difference term below.
			Double sinLonRad = Math.Sin( GeometryUtils.Deg2Rad( mapCoords.Y ) );
			Double cosLonRad = Math.Cos( GeometryUtils.Deg2Rad( mapCoords.Y ) );
			Double cosLonDiffRad = Math.Cos( GeometryUtils.Deg2Rad( mapCoords.X - centerLon ) );

			// At the center itself the denominator is 1 + sin² + cos² = 2, so k1 = 1. k1 grows
			// toward the point opposite the center, where the denominator reaches 0.
			Double k1 = Math.Sqrt( 2 / (1 + sinLat0Rad * sinLonRad + cosLat0Rad * cosLonRad * cosLonDiffRad) );

			// At the center both terms vanish (sin 0 = 0, and cos·sin − sin·cos = 0), so the
			// center maps to (0, 0); results stay within a radius of 2 on this unit scale.
			PointD2 result = new PointD2(
				k1 * cosLonRad * Math.Sin( GeometryUtils.Deg2Rad( mapCoords.X - centerLon ) ),
				k1 * (cosLat0Rad * sinLonRad - sinLat0Rad * cosLonRad * cosLonDiffRad) );
			return result;
		}
		#endregion

	} // LambertAzimuthalEqualAreaProjection class
} // Karta.MapProjections namespace
