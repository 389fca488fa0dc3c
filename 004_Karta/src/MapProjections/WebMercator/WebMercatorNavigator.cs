/*
 * Pans and zooms a Web Mercator view by writing center and zoom values into the observer and
 * committing them with ApplyChanges. Every method uses the same bounds: longitude within ±180,
 * latitude within ±85.05112877980659, and zoom between 1 and the user setting MaxZoom. Several
 * operations unproject a view pixel before and after a zoom change, then shift the center by the
 * difference so the map point under that pixel stays put. This depends on each ApplyChanges taking
 * effect before the next Unproject.
 */
using System;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Karta.MapProjections.WebMercator {
	public class WebMercatorNavigator : MapNavigatorBase {

		/// <summary>
		/// Supplies the MaxZoom upper limit for every zoom clamp.
		/// </summary>
		private readonly Valtenor.Common.Props.IUserSettings userSettings;


		public WebMercatorNavigator( WebMercatorProjection projection, IMapObserver observer, Valtenor.Cartography.IMapViewport viewport, Valtenor.Common.Props.IUserSettings userSettings )
			: base( projection, observer, viewport ) {
			this.userSettings = userSettings;
		} // Constructor


		#region Public Methods and Properties

		public Bounds2 VisibleMapBounds {
			get {
				// Unprojects the viewport's two opposite corners; the bounds span the map points
				// found there.
				var p1 = this.Projection.Unproject( new PointF2( this.Viewport.X, this.Viewport.Y ) );
				var p2 = this.Projection.Unproject( new PointF2( this.Viewport.X + this.Viewport.LogicalWidth, this.Viewport.Y + this.Viewport.LogicalHeight ) );
				return new Bounds2( p1, p2 );
			}
		} // VisibleMapBounds


		public override void CenterMapOnPoint( IPointD2 mapCenter ) {
			// Out-of-range centers are clamped, not rejected: a longitude of 200 becomes 180.
			Double newX = mapCenter.X.MinMax( -180, 180 );
			Double newY = mapCenter.Y.MinMax( -85.05112877980659, 85.05112877980659 );
			this.Observer.SetParameter( WebMercatorProjectionParameters.CenterCoordX, newX );
			this.Observer.SetParameter( WebMercatorProjectionParameters.CenterCoordY, newY );
			this.Observer.ApplyChanges();
		} // CenterMapOnPoint


		public override void CenterMapOnPoint( IPointD2 mapCenter, Double zoomFactor ) {
			Double newX = mapCenter.X.MinMax( -180, 180 );
			Double newY = mapCenter.Y.MinMax( -85.05112877980659, 85.05112877980659 );
			// The zoom is clamped before it is stored, so a request of 0.5 becomes 1.
			zoomFactor = zoomFactor.MinMax( 1, this.userSettings.MaxZoom() );
			this.Observer.SetParameter( WebMercatorProjectionParameters.Zoom, zoomFactor );
			this.Observer.SetParameter( WebMercatorProjectionParameters.CenterCoordX, newX );
			this.Observer.SetParameter( WebMercatorProjectionParameters.CenterCoordY, newY );
			this.Observer.ApplyChanges();
		} // CenterMapOnPoint


		public override Double GetMapScale( Double ppi ) {
			Double llat = this.Observer.GetParameter<Double>( WebMercatorProjectionParameters.CenterCoordY );
			Double zoom = this.Observer.GetParameter<Double>( WebMercatorProjectionParameters.Zoom );
			// Values are narrowed to float for the conversion; the result depends on the center
			// latitude as well as the zoom.
			return GeometryUtils.OsmZoomLevelToMapScale( (Single)zoom, (Single)llat, (Single)ppi );
		} // GetMapScale


		public override void MoveByReferencePoint( IPointD2 referencePoint, Point2<Int32> viewPoint ) {
			// Finds the map point now under viewPoint, then shifts the center by referencePoint
			// minus that point, within the usual bounds.
			var pointOnMap = this.Projection.Unproject( viewPoint  );
			Double mapDx = referencePoint.X - pointOnMap.X;
			Double mapDy = referencePoint.Y - pointOnMap.Y;
			this.Observer.IncreaseParameter( WebMercatorProjectionParameters.CenterCoordX, mapDx, -180, 180 );
			this.Observer.IncreaseParameter( WebMercatorProjectionParameters.CenterCoordY, mapDy, -85.05112877980659, 85.05112877980659 );
			this.Observer.ApplyChanges();
		} // MoveByReferencePoint


		public override void MoveByScreen( Double? screenDx, Double? screenDy ) {
			// Starts at the view center. Each non-null offset is a fraction of the view size:
			// screenDx 0.5 on an 800-pixel view at X 0 gives 400 + 400 = 800, and that point
			// becomes the new center. A null offset leaves that axis where it is.
			Double targetScreenX = this.Viewport.X + ( this.Viewport.LogicalWidth / 2.0 );
			Double targetScreenY = this.Viewport.Y + ( this.Viewport.LogicalHeight / 2.0 );
			if ( screenDx != null )
				targetScreenX += screenDx.Value * this.Viewport.LogicalWidth;
			if ( screenDy != null )
				targetScreenY += screenDy.Value * this.Viewport.LogicalHeight;
			// Rounded to whole pixels because this Unproject overload takes integers.
			var targetMapPoint = this.Projection.Unproject( new Point2<Int32>( (Int32)Math.Round( targetScreenX ), (Int32)Math.Round( targetScreenY ) ) );
			this.CenterMapOnPoint( targetMapPoint );
		} // MoveByScreen


		public override void SetMapScale( Double mapScale, Double ppi ) {
			Double clat = this.Observer.GetParameter<Double>( WebMercatorProjectionParameters.CenterCoordY );
			// Inverse of GetMapScale: the requested scale and the center latitude give a zoom,
			// which is then clamped.
			Double zoom = GeometryUtils.MapScaleToOsmZoomLevel((Single)mapScale, (Single)clat, (Single)ppi);
			zoom = zoom.MinMax(1, this.userSettings.MaxZoom());
			this.Observer.SetParameter( WebMercatorProjectionParameters.Zoom, zoom );
			this.Observer.ApplyChanges();
		} // SetMapScale


		public override void SetZoom( Double zoomFactor ) {
			zoomFactor = zoomFactor.MinMax( 1, this.userSettings.MaxZoom() );
			this.Observer.SetParameter( WebMercatorProjectionParameters.Zoom, zoomFactor );
			this.Observer.ApplyChanges();
		} // SetZoom


		///<summary>Zooms map around the given screen position changing its scale by the factor value.</summary>
		public override void ZoomBy( Double zoomChangeFactor, Int32 viewX, Int32 viewY, Boolean centerOnViewPoint ) {

			// Taken before any zoom change, because both branches need the map point under the
			// pixel at the old zoom.
			var point1 = this.Projection.Unproject( new Point2<Int32>( viewX, viewY ) );

			if ( !centerOnViewPoint ) {
				// Change zoom...
				this.Observer.MultiplyParameter( WebMercatorProjectionParameters.Zoom, zoomChangeFactor, 1, this.userSettings.MaxZoom() );
				// Committed here so the next Unproject uses the new zoom; without it point2 would
				// equal point1 and the center would not move.
				this.Observer.ApplyChanges();

				// Position center...
				var point2 = this.Projection.Unproject( new Point2<Int32>( viewX, viewY ) );
				this.Observer.IncreaseParameter( WebMercatorProjectionParameters.CenterCoordX, point1.X - point2.X, -180, 180 );
				this.Observer.IncreaseParameter( WebMercatorProjectionParameters.CenterCoordY, point1.Y - point2.Y, -85.05112877980659, 85.05112877980659 );
				this.Observer.ApplyChanges();

			} else {   // We need to adjust the center of the map so that the point at [viewX; viewY] becomes the center of the view...
				// Calculate new zoom factor...
				Double newZoomFactor = this.Observer.GetParameter<Double>( WebMercatorProjectionParameters.Zoom ) * zoomChangeFactor;
				this.CenterMapOnPoint( point1, newZoomFactor );
			}
		} // ZoomBy


		public override void ZoomToArea( Bounds2 mapArea, Single paddingFactor ) {

			// Mercator y of the area's bottom and top latitudes, ln((sin φ + 1) / cos φ).
			Double projectedMinY = Math.Log( ( Math.Sin( GeometryUtils.Deg2Rad( mapArea.MinY ) ) + 1 ) / Math.Cos( GeometryUtils.Deg2Rad( mapArea.MinY ) ) );
			Double projectedMaxY = Math.Log( ( Math.Sin( GeometryUtils.Deg2Rad( mapArea.MaxY ) ) + 1 ) / Math.Cos( GeometryUtils.Deg2Rad( mapArea.MaxY ) ) );

			// Turns the Mercator y midpoint back into a latitude, so the center is midway on
			// screen rather than midway in degrees; for MinY −10 and MaxY 30 it lies slightly
			// above 10.
			Double projectedCenterY = GeometryUtils.Rad2Deg( Math.Atan( Math.Sinh( ( projectedMinY + projectedMaxY ) / 2.0 ) ) );
			// Degrees of longitude per pixel needed to fit the area's width.
			Double howMuchZoomForLongitude = mapArea.DeltaX / this.Viewport.LogicalWidth;

			Double relMinY = Math.Log( Math.Tan( Math.PI * ( 0.25 + projectedCenterY / 360.0 ) ) );
			Double relMaxY = Math.Log( Math.Tan( Math.PI * ( 0.25 + mapArea.MaxY / 360.0 ) ) );
			// LatitudeConstant is 256 / (2π). The fit is computed from half the view height
			// against the span from the center to MaxY.
			Double pixelPerRad = this.Viewport.LogicalHeight / 2.0 / ( WebMercatorProjection.LatitudeConstant * ( relMaxY - relMinY ) );
			// Converts the vertical fit into degrees per pixel at the same 256-pixel base, so it
			// can be compared with the horizontal figure.
			Double degreesPerPixel = 360.0 / ( pixelPerRad * 256.0 );

			// The axis that needs more degrees per pixel wins, and a paddingFactor above 1 leaves
			// a margin.
			Double deltaThatNeedsToBeSupported = Math.Max( howMuchZoomForLongitude, degreesPerPixel ) * paddingFactor;
			// Zoom at which one pixel covers that many degrees. For example, 36 degrees across 256
			// pixels gives 0.140625, and log2(360 / (0.140625·256)) = log2(10) ≈ 3.32.
			Double zoom = Math.Log( 360.0 / ( deltaThatNeedsToBeSupported * 256 ), 2 );
			zoom = zoom.MinMax( 1, this.userSettings.MaxZoom() );

			Double newMapX = mapArea.Center.X.MinMax( -180, 180 );
			Double newMapY = projectedCenterY.MinMax( -85.05112877980659, 85.05112877980659 );
			this.CenterMapOnPoint( new PointD2( newMapX, newMapY ), zoom );

		} // ZoomToArea


		///<summary>Changes zoom factor so that the given point stays on the same place on the screen.</summary>
		public void ZoomToView( Double newZoomValue, Int32 viewX, Int32 viewY ) {
			// Taken at the old zoom, before the new value is committed.
			var pointBefore = this.Projection.Unproject( new Point2<Int32>( viewX, viewY ) );

			newZoomValue = newZoomValue.MinMax( 1, this.userSettings.MaxZoom() );
			this.Observer.SetParameter( WebMercatorProjectionParameters.Zoom, newZoomValue );
			this.Observer.ApplyChanges();

			// Unprojected after ApplyChanges so it reflects the new zoom; the difference is the
			// shift that brings the original map point back under the pixel.
			var pointAfter = this.Projection.Unproject( new Point2<Int32>( viewX, viewY ) );
			this.Observer.IncreaseParameter( WebMercatorProjectionParameters.CenterCoordX, pointBefore.X - pointAfter.X, -180, 180 );
			this.Observer.IncreaseParameter( WebMercatorProjectionParameters.CenterCoordY, pointBefore.Y - pointAfter.Y, -85.05112877980659, 85.05112877980659 );
			this.Observer.ApplyChanges();
		} // ZoomToView

		#endregion


	} // WebMercatorNavigator
} // Karta.MapProjections.WebMercator namespace
