/*
 * Treats map coordinates and view coordinates as the same numbers: Project and both Unproject
 * overloads only convert between double and float or int, with no scaling or offset. Nothing
 * depends on the observer, so RecalculateViewParameters stores nothing, no point or area is
 * reported hidden, and the clipping bounds are just the viewport rectangle. Navigation is handed
 * to an IdentityNavigator built over this projection, its observer and its viewport.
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
	public class IdentityProjection : MapProjectionBase {
		public const String ProjectionId = "Identity";

		public IdentityProjection() : base( 0, 0 ) {
			this.RecalculateViewParameters();
		} // Constructor


		#region Public Methods

		public override MapProjectionFlags ProjectionType {
			get { return MapProjectionFlags.HasForwardProject | MapProjectionFlags.HasBackwardProject; }
		}


		public override IMapProjectionSystem CreateCopy( IMapViewport forViewport ) {
			throw new NotImplementedException();
		}

		public override IMapProjection GetProjectionForSrid( Int32 coordinateSrid ) {
			return this; // Identity transform for all inputs...
		}


		public override PointF2 Project( IPointD2 mapCoords) {
			// The cast to float keeps about seven significant digits, so large map values lose
			// precision: 1234567.89 becomes 1234567.875.
			return new PointF2( (Single)mapCoords.X, (Single)mapCoords.Y );
		}


		public override IPointF2List Project( IPointD2List mapPoints ) {
			throw new NotImplementedException();
		}


		public override IPointF2List Project( IPointD2List mapPoints, Double tolerance ) {
			throw new NotImplementedException();
		}


		public override PointD2 Unproject( Point2<Int32> viewCoords ) {
			// Widening to double is exact, so unprojecting a projected point returns the
			// float-rounded value, not the original double.
			return new PointD2( (Double)viewCoords.X, (Double)viewCoords.Y );
		}


		public override PointD2 Unproject( IPointF2 viewCoords ) {
			return new PointD2( (Double)viewCoords.X, (Double)viewCoords.Y );
		}


		public override IMapNavigator CreateNavigator() {
			return new IdentityNavigator( this, this.Observer, this.Viewport );
		}


		public override IGeometryBounds GetMapClippingBounds() {
			// Because view and map coordinates coincide, the viewport's own corners, from (X, Y)
			// to (X + LogicalWidth, Y + LogicalHeight), serve directly as map bounds.
			return new RectangularGeometryBounds( 200000,
				new Bounds2(
					(Double)this.Viewport.X,
					(Double)this.Viewport.Y,
					(Double)(this.Viewport.X + this.Viewport.LogicalWidth),
					(Double)(this.Viewport.Y + this.Viewport.LogicalHeight) ) );
		}


		public override IPrintingBounds CreatePrintingBounds() {
			throw new NotImplementedException();
		}


		public override Boolean IsHidden( Bounds2 mapArea ) {
			// All three IsHidden overloads return false whatever the input.
			return false;
		}


		public override Boolean IsHidden( IPointD2 mapPoint ) {
			return false;
		}


		public override Boolean IsHidden( IPointD2 mapPoint, Double radius ) {
			return false;
		}


		public override BitmapGeorefData ConstructBitmapGeoref( ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService ) {
			throw new NotImplementedException();
		}


		public override IList<MapProjectionParameter> FetchProjectionParameters( IMapObserver observer ) {
			throw new NotImplementedException();
		}

		#endregion


		#region Non-public method

		/// <summary>
		/// Sealed and empty: the identity mapping keeps no view state, so the constructor's call
		/// does nothing.
		/// </summary>
		protected override sealed void RecalculateViewParameters() {
		}

		#endregion
	} // IdentityProjection class
} // Karta.MapProjections namespace
