/*
 * Maps map coordinates to view pixels by plain linear scaling: it subtracts the observer's center,
 * multiplies by two to the power of the observer's zoom, flips Y and adds half the viewport size.
 * RecalculateViewParameters stores the center, the power-of-two factor and the half sizes in
 * fields. Project and both Unproject overloads read only those stored fields, so they reflect the
 * observer and viewport as of the last recalculation. Unproject is the algebraic inverse of
 * Project, apart from float rounding.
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
	public sealed class EquirectangularProjection : MapProjectionBase {

		/// <summary>
		/// Two raised to the observer's zoom, so each whole zoom step doubles the scale: zoom 0
		/// gives 1 and zoom 3 gives 8.
		/// </summary>
		private double zoomFactorPowered;
		/// <summary>
		/// Half the viewport's logical width and height, which is where the map center lands in
		/// view coordinates.
		/// </summary>
		private float viewWidthHalf;
		private float viewHeightHalf;
		private double centerX;
		private double centerY;


		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		public EquirectangularProjection() : base( 0, 0 ) {
			// Fills the stored fields when the object is built; until this runs they are all zero,
			// and a zero scale would make Unproject divide by zero.
			this.RecalculateViewParameters();
		} // Constructor


		#region Public Methods

		public override MapProjectionFlags ProjectionType {
			get { return MapProjectionFlags.HasForwardProject | MapProjectionFlags.HasBackwardProject; }
		}


		public override IMapProjectionSystem CreateCopy( IMapViewport forViewport ) {
			throw new NotImplementedException();
		}


		public override IMapProjection GetProjectionForSrid( int coordinateSrid ) {
			throw new NotImplementedException();
		}


		public override PointF2 Project( IPointD2 mapCoords ) {
			// Example with center (10, 20), zoom 1 (factor 2) and an 800×600 view: map point (15,
			// 25) gives x = 5·2 + 400 = 410 and y = −(5·2) + 300 = 290. Y is negated so that a
			// larger map Y moves up the screen.
			return (new PointF2( (float)( ( mapCoords.X - this.centerX ) * this.zoomFactorPowered + this.viewWidthHalf ),
				-(float)( ( mapCoords.Y - this.centerY ) * this.zoomFactorPowered ) + this.viewHeightHalf ));
		}


		public override IPointF2List Project( IPointD2List mapPoints ) {
			throw new NotImplementedException();
		}


		public override IPointF2List Project( IPointD2List mapPoints, double tolerance ) {
			throw new NotImplementedException();
		}


		public override PointD2 Unproject( Point2<int> viewCoords ) {
			// Solves Project for the map point; with the same numbers, (410 + 2·10 − 400) / 2 = 15
			// and (−290 + 2·20 + 300) / 2 = 25.
			return (new PointD2( ( viewCoords.X + this.zoomFactorPowered * this.centerX - this.viewWidthHalf ) / this.zoomFactorPowered,
				( -viewCoords.Y + this.zoomFactorPowered * this.centerY + this.viewHeightHalf ) / this.zoomFactorPowered ));
		}


		public override PointD2 Unproject( IPointF2 viewCoords ) {
			// Same inverse for fractional view coordinates, so sub-pixel positions are not rounded
			// first.
			return (new PointD2( ( viewCoords.X + this.zoomFactorPowered * this.centerX - this.viewWidthHalf ) / this.zoomFactorPowered,
				( -viewCoords.Y + this.zoomFactorPowered * this.centerY + this.viewHeightHalf ) / this.zoomFactorPowered ));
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

		/// <summary>
		/// Reads the center and zoom from the observer and the size from the viewport. It must run
		/// again after either changes, or Project and Unproject keep using the old values.
		/// </summary>
		protected override void RecalculateViewParameters() {
			this.centerX = this.Observer.GetParameter<Double>( ObserverParameterKeys.CenterX );
			this.centerY = this.Observer.GetParameter<Double>( ObserverParameterKeys.CenterY );
			this.zoomFactorPowered = Math.Pow( 2, this.Observer.GetParameter<Double>( ObserverParameterKeys.Zoom ) );
			this.viewWidthHalf = this.Viewport.LogicalWidth / 2f;
			this.viewHeightHalf = this.Viewport.LogicalHeight / 2f;
		} // RecalculateViewParameters

		#endregion

	} // EquirectangularProjection class
} // Karta.MapProjections namespace
