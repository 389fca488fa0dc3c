using System;
using Valtenor.Cartography;
using Valtenor.Common.Props;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;
using Valtenor.SpatialReferencing.Transformations;
using System.Collections.Generic;

namespace Karta.MapProjections.WebMercator
{
	/// <summary>
	/// Represents spherically-based Mercator projection, commonly used as basis
	/// for popular Web-mapping services like OpenStreetMaps and Bing Maps.
	/// This projection is based on geographic latitude and longitude.
	/// </summary>
	public sealed class WebMercatorProjection : MapProjectionBase
	{
		#region Projection constants

		/// <summary>
		/// Id for the spherical Mercator projection.
		/// </summary>
		public const string ProjectionId = "SphericalMercator";

		// North and south bounds of spherical Mercator projections.
		public const double MaxLat = +85.05112877980659;
		public const double MinLat = -85.05112877980659;

		public const double MinZoom = 1.0;
		public const double LatitudeConstant = 40.7436654315252;

		#endregion

		private const int CenterLongitudeParam = 0;
		private const int CenterLatitudeParam = 1;
		private const int ZoomLevelParam = 2;

		private double resolution;
		private double u180dPiResolution; // LatitudeConstant * (2 ^ zoom)
		private float viewWidthHalf, viewHeightHalf;

		private Bounds2 visibleBounds;
		private Bounds2 visibleBoundsWithBuffer;
		private double tilesRenderingBoundsBuffer = 1.1;
		private double y0, centerX, centerY;

		private readonly IUserSettings userSettings;
		private readonly ISrsTransformationService srsTransformationService;

		/// <summary>
		/// Initializes a new instance of the <see cref="WebMercatorProjection"/> class.
		/// </summary>
		public WebMercatorProjection(IUserSettings userSettings, ISrsTransformationService srsTransformationService)
			: base(4326, 3857)
		{
			this.userSettings = userSettings;
			this.srsTransformationService = srsTransformationService;

			RecalculateViewParameters();
		}

		/// <summary>
		/// Gets the type of this map projection.
		/// </summary>
		public override MapProjectionFlags ProjectionType
		{
			get { return MapProjectionFlags.Global | MapProjectionFlags.Cylindrical; }
		}

		/// <summary>
		/// Gets the currently visible map bounds.
		/// </summary>
		public Bounds2 VisibleBounds { get { return visibleBounds; } }

		public double TilesRenderingBoundsBuffer
		{
			get { return tilesRenderingBoundsBuffer; }
			// Changing the buffer rebuilds visibleBoundsWithBuffer at once, so IsHidden uses the
			// new value.
			set { tilesRenderingBoundsBuffer = value; RecalculateViewParameters(); }
		}

		/// <summary>
		/// Gets the projection instance that provides visual representation
		/// of this projection system (for the passed viewport).
		/// </summary>
		public override IMapProjectionSystem CreateCopy(IMapViewport forViewport)
		{
			// The copy shares settings and the transformation service, but it gets its own
			// viewport and a copy of the observer parameters.
			var proj = new WebMercatorProjection(userSettings, srsTransformationService);
			proj.AssignToViewport(forViewport);
			proj.SetProjectionParameters(Observer);

			return proj;
		}

		/// <summary>
		/// Gets the map projection that is used for
		/// projecting the map coordinates of the passed <paramref name="coordinateSrid"/>.
		/// If the passed SRID cannot be directly projected to the map coordinates, but only
		/// after coordinate transformation, then the proper transformation should be performed
		/// as well when needed.
		/// </summary>
		public override IMapProjection GetProjectionForSrid(int coordinateSrid)
		{
			// Only WGS84 input is projected directly; any other SRID is wrapped in a projection
			// that transforms first.
			if (coordinateSrid == 4326)
				return this;

			return new TransformationMapProjection(srsTransformationService, coordinateSrid, this);
		}

		/// <summary>
		/// Projects the point from map coordinates into view coordinate system.
		/// </summary>
		public override PointF2 Project(IPointD2 mapCoords)
		{
			// Longitude maps linearly: resolution is degrees per view pixel, so at zoom 1 it is
			// 360 / 512 = 0.703125.
			var viewx = (mapCoords.X - centerX) / resolution;

			// Clamping keeps tan() away from its pole at ±90°, where the log would go infinite;
			// the clamped result is the top or bottom edge of the square Mercator world.
			double lat = mapCoords.Y;
			if (lat > MaxLat) lat = MaxLat;
			else if (lat < MinLat) lat = MinLat;

			// Mercator y in pixels is ln(tan(π/4 + lat/2)) times 128·2^zoom/π. Latitude 0 gives 0,
			// and y grows northward, which is why it is subtracted from y0 below.
			var viewy = Math.Log(Math.Tan(Math.PI * (.25 + lat / 360.0))) * u180dPiResolution;

			// y0 is the centre latitude's Mercator y, so the centre point lands at (viewWidthHalf,
			// viewHeightHalf).
			return new PointF2((float)(viewx + viewWidthHalf), (float)(y0 - viewy + viewHeightHalf));
		}

		/// <summary>
		/// Projects the lists of points from map coordinate system into view space in batch.
		/// </summary>
		/// <param name="mapPoints">The map points.</param>
		public override IPointF2List Project(IPointD2List mapPoints)
		{
			// Same math as the single-point Project; the output array has exactly one point per
			// input point.
			var viewpoints = new PointF2Array(mapPoints.PointsCount);
			mapPoints.ForEachPoint((int i, double mx, double my) =>
				{
					var viewx = (mx - centerX) / resolution;

					if (my > MaxLat) my = MaxLat;
					else if (my < MinLat) my = MinLat;

					var viewy = Math.Log(Math.Tan(Math.PI * (.25 + my / 360.0))) * u180dPiResolution;

					viewpoints.SetPoint(i, (float)(viewx + viewWidthHalf), (float)(y0 - viewy + viewHeightHalf));
				});

			return viewpoints;
		}

		/// <summary>
		/// Projects and thins the line. Points closer than the tolerance to the last kept point are
		/// dropped, so the result can be shorter than the input.
		/// </summary>
		public override IPointF2List Project(IPointD2List mapPoints, double tolerance)
		{
			var points = mapPoints.PointsCount;
			var viewpoints = new PointF2Array(points);
			int actualPointsCount = 0;

			// The tolerance is divided by the squared rendering scale and compared against squared
			// pixel distances below.
			double minSquareDistance = tolerance / (Viewport.RenderingScale * Viewport.RenderingScale);
			float lx = 0, ly = 0;

			mapPoints.ForEachPoint((i, mx, my) =>
			{
				var viewx = (mx - centerX) / resolution;

				if (my > MaxLat) my = MaxLat;
				else if (my < MinLat) my = MinLat;

				var viewy = Math.Log(Math.Tan(Math.PI * (.25 + my / 360.0))) * u180dPiResolution;

				// The clamp should keep viewy finite; this guard also drops the point if it is
				// not, so no infinity reaches drawing.
				if (Double.IsInfinity(viewy))
					return;

					float x = (float)(viewx + viewWidthHalf);
					float y = (float)(y0 - viewy + viewHeightHalf);

					if (Single.IsInfinity(y))
						return;

					// The first kept point and the input's last point are never thinned, so the
					// line keeps both of its ends.
					if (actualPointsCount > 0 && i < points - 1)
					{
						var dx = x - lx;
						var dy = y - ly;
						if (dx * dx + dy * dy <= minSquareDistance)
							return;
					}

					viewpoints.SetPoint(actualPointsCount, x, y);
					lx = x; ly = y;
					actualPointsCount++;
				});

			// Trims the array to the points actually written.
			viewpoints.PointsCount = actualPointsCount;

			return viewpoints;
		}

		/// <summary>
		/// Unproject point from view space back to the map coordinate system.
		/// </summary>
		public override PointD2 Unproject(Point2<int> viewCoords)
		{
			// Inverse of Project: the view y is turned back into Mercator y relative to the centre
			// and then into latitude with 2·atan(e^y) − π/2.
			var y = y0 - viewCoords.Y + viewHeightHalf;
			var mx = (viewCoords.X - viewWidthHalf) * resolution + centerX;
			// y·resolution·π/180 equals y / u180dPiResolution, which undoes the scale applied in
			// Project.
			var my = (2.0 * Math.Atan(Math.Exp(y * resolution * Math.PI / 180.0)) - Math.PI / 2) * 180 / Math.PI;

			return new PointD2(mx, my);
		}

		public override PointD2 Unproject(IPointF2 viewCoords)
		{
			var y = y0 - viewCoords.Y + viewHeightHalf;
			var mx = (viewCoords.X - viewWidthHalf) * resolution + centerX;
			var my = (2.0 * Math.Atan(Math.Exp(y * resolution * Math.PI / 180.0)) - Math.PI / 2) * 180 / Math.PI;

			return new PointD2(mx, my);
		}

		public PointD2 Unproject(IPointD2 viewCoords)
		{
			var y = y0 - viewCoords.Y + viewHeightHalf;
			var mx = (viewCoords.X - viewWidthHalf) * resolution + centerX;
			var my = (2.0 * Math.Atan(Math.Exp(y * resolution * Math.PI / 180.0)) - Math.PI / 2) * 180 / Math.PI;

			return new PointD2(mx, my);
		}

		/// <summary>
		/// Creates the map observer that is used for navigating the map in this map projection.
		/// </summary>
		public override IMapNavigator CreateNavigator()
		{
			return new WebMercatorNavigator(this, Observer, Viewport, userSettings);
		}

		/// <summary>
		/// Gets the bounds of currently visible map clipping area.
		/// </summary>
		public override IGeometryBounds GetMapClippingBounds()
		{
			return new RectangularGeometryBounds(4326, visibleBounds);
		}

		/// <summary>
		/// Creates a map area bounding box object.
		/// </summary>
		/// <returns>A map area bounding box object.</returns>
		public override IPrintingBounds CreatePrintingBounds()
		{
			return new WebMercatorPrintingBounds(this);
		}

		/// <summary>
		/// Checks if the passed map area is completely outside of visible map viewport.
		/// This method works with layer-level granularity, meaning that if some geometry's bounds
		/// are visible (even if the geometry is not) the method should return false.
		/// </summary>
		/// <param name="mapArea">The bounds of the map area.</param>
		/// <returns><c>true</c> if the map area is outside of the visible viewport; <c>false</c> otherwise.</returns>
		public override bool IsHidden(Bounds2 mapArea)
		{
			return !visibleBoundsWithBuffer.IntersectsWith(mapArea);
		}

		/// <summary>
		/// Checks if the passed map point is outside of visible viewport.
		/// </summary>
		/// <param name="mapPoint">The map point.</param>
		/// <returns><c>true</c> if the map point is outside of the visible map viewport; <c>false</c> otherwise.</returns>
		public override bool IsHidden(IPointD2 mapPoint)
		{
			return !visibleBoundsWithBuffer.IsInside(mapPoint);
		}

		/// <summary>
		/// Checks if the passed map point is outside of visible viewport.
		/// </summary>
		/// <param name="mapPoint">The map point.</param>
		/// <param name="radius">The marker radius in world units.</param>
		/// <returns>
		/// 	<c>true</c> if the map point is outside of the visible map viewport; <c>false</c> otherwise.
		/// </returns>
		public override bool IsHidden(IPointD2 mapPoint, double radius)
		{
			// Checks in view pixels, not against buffered map bounds, so the marker radius
			// (rounded up) counts towards visibility.
			var wp = Project(mapPoint);

			return !Viewport.IsVisible(wp.X, wp.Y, (float)Math.Ceiling(radius));
		}

		public override IList<MapProjectionParameter> FetchProjectionParameters(IMapObserver observer)
		{
			return new List<MapProjectionParameter> { 
				new MapProjectionParameter("center longitude", "cent. lon", MapProjectionParameterType.Angle, 
					observer.GetParameter<double>(CenterLongitudeParam)),
				new MapProjectionParameter("center latitude", "cent. lat", MapProjectionParameterType.Angle, 
					observer.GetParameter<double>(CenterLatitudeParam)), 
				new MapProjectionParameter("zoom", "zoom", MapProjectionParameterType.Level, 
					observer.GetParameter<double>(ZoomLevelParam)) };
		}

		/// <summary>
		/// Constructs the bitmap georef from the current view parameters (in commanded SRS).
		/// </summary>
		public override BitmapGeorefData ConstructBitmapGeoref(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
		{
			// The visible bounds are in CoordinateSrid (4326) and are transformed into MapSrid
			// (3857) metres for the georef.
			var coordinateSrs = srsRegistry.GetSrsBySrid(CoordinateSrid);
			var mapSrs = srsRegistry.GetSrsBySrid(MapSrid);
			var trans = srsTransformationService.GetTransformation(coordinateSrs.Srid, mapSrs.Srid);

			//top-left:
			var viewPoint = trans.Transform(new PointD2(visibleBounds.MinX, visibleBounds.MaxY));
			//bottom-left:
			var viewPoint1 = trans.Transform(new PointD2(visibleBounds.MinX, visibleBounds.MinY));
			//top-right
			var viewPoint2 = trans.Transform(new PointD2(visibleBounds.MaxX, visibleBounds.MaxY));

			var bitmapGeoref = new BitmapGeorefData();
			bitmapGeoref.Srid = MapSrid;
			bitmapGeoref.CellWidth = (viewPoint2.X - viewPoint.X) / Viewport.ScaledWidth;
			// The top corner has the larger northing, so CellHeight comes out negative and rows
			// run downward.
			bitmapGeoref.CellHeight = (viewPoint1.Y - viewPoint.Y) / Viewport.ScaledHeight;
			// The origin is the centre of the top-left cell, half a cell in from the corner.
			bitmapGeoref.Origin = new PointD2(
				viewPoint.X + bitmapGeoref.CellWidth / 2.0,
				viewPoint.Y + bitmapGeoref.CellHeight / 2.0);

			return bitmapGeoref;
		}

		/// <summary>
		/// Recalculates the view parameters (from the state stored in the map observer).
		/// </summary>
		protected override void RecalculateViewParameters()
		{
			// The view constants must be computed first, because the visible bounds are found by
			// Unproject, which reads them.
			RecalculateViewConstants();
			RecalculateVisibleBounds();
		}

		private void RecalculateViewConstants()
		{
			// Missing observer parameters default to lon 0, lat 0, zoom 1, so a new observer never
			// yields NaN constants.
			if (!Observer.HasParameter(CenterLongitudeParam))
				Observer.SetParameter(CenterLongitudeParam, 0.0);
			if (!Observer.HasParameter(CenterLatitudeParam))
				Observer.SetParameter(CenterLatitudeParam, 0.0);
			if (!Observer.HasParameter(ZoomLevelParam))
				Observer.SetParameter(ZoomLevelParam, 1.0);

			centerX = Observer.GetParameter<double>(CenterLongitudeParam);
			centerY = Observer.GetParameter<double>(CenterLatitudeParam);
			var levelPow = Math.Pow(2.0, Observer.GetParameter<double>(ZoomLevelParam));

			// The world is 256·2^zoom pixels wide across 360°. For example, zoom 2 gives 360 /
			// 1024 ≈ 0.3516 degrees per pixel.
			resolution = 360 / (levelPow * 256);
			// LatitudeConstant is 128/π, so this equals 180 / (π·resolution), the
			// Mercator-radians-to-pixels factor.
			u180dPiResolution = LatitudeConstant * levelPow;

			y0 = Math.Log(Math.Tan(Math.PI * (.25 + centerY / 360.0))) * u180dPiResolution;

			// These change with the viewport size, so they need recalculating whenever the view is
			// resized.
			viewWidthHalf = Viewport.LogicalWidth / 2f;
			viewHeightHalf = Viewport.LogicalHeight / 2f;
		}

		private void RecalculateVisibleBounds()
		{
			// All four corners are unprojected and covered, so the bounds do not depend on which
			// corner yields the extreme value.
			visibleBounds = new Bounds2();

			//topleft
			var mapPoint = Unproject(new PointF2(Viewport.X - 0.5f, Viewport.Y - 0.5f));
			//bottomright
			var mapPoint1 = Unproject(new PointF2(
				Viewport.X + Viewport.LogicalWidth - 0.5f,
				Viewport.Y + Viewport.LogicalHeight - 0.5f));
			//bottomleft
			var mapPoint2 = Unproject(new PointF2(Viewport.X - 0.5f, Viewport.Y + Viewport.LogicalHeight - 0.5f));
			//topright
			var mapPoint3 = Unproject(new PointF2(
				Viewport.X + Viewport.LogicalWidth - 0.5f,
				Viewport.Y - 0.5f));

			visibleBounds = new Bounds2();
			visibleBounds.ExtendToCover(mapPoint);
			visibleBounds.ExtendToCover(mapPoint1);
			visibleBounds.ExtendToCover(mapPoint2);
			visibleBounds.ExtendToCover(mapPoint3);
			// Hidden tests use this inflated copy, so items just outside the view are still
			// treated as visible for tile rendering.
			visibleBoundsWithBuffer = visibleBounds.InflateBy(tilesRenderingBoundsBuffer);
		}
	}
}
