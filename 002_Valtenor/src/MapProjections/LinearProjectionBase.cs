/*
 * Implements a flat linear projection. A map point is offset from the observer's center,
 * multiplied by 2 to the power of the Zoom parameter divided by ScaleConstant, and placed around
 * the viewport's middle with Y flipped; Unproject reverses this. The base class calls
 * RecalculateViewParameters on observer changes and viewport resizes. That method fills in missing
 * observer parameters, caches these constants and derives the visible map bounds used by IsHidden,
 * the clipping bounds and the bitmap georeference. Subclasses supply ScaleConstant, the Y-flip
 * flag used for georeferencing, and the projection limits.
 */
using System;
using System.Collections.Generic;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;
using Valtenor.SpatialReferencing.Transformations;


namespace Valtenor.MapProjections
{

  public abstract class LinearProjectionBase : MapProjectionBase
  {
    protected LinearProjectionBase(int coordinateSrid, int mapSrid, ISrsTransformationService srsTransformationService)
      : base(coordinateSrid, mapSrid)
    {
      this.srsTransformationService = srsTransformationService;
    }

    public abstract double ScaleConstant { get; }
    public abstract bool IsYAxisFlipped { get; }

    protected abstract void SetProjectionLimits();

    public override MapProjectionFlags ProjectionType
    {
      get { return MapProjectionFlags.Cylindrical; }
    }
    public Bounds2 ProjectionBounds
    {
      get { return this.projectionBounds; }
      protected set { this.projectionBounds = value; }
    }
    public virtual double MinZoom
    {
      get { return 0.1; }
    }
    public virtual double MaxZoom
    {
      get { return 30; }
    }

    public override IMapProjection GetProjectionForSrid(int coordinateSrid)
    {
      // The same SRID returns this projection; any other SRID wraps it in a
      // TransformationMapProjection that uses the injected transformation service.
      if (coordinateSrid == this.CoordinateSrid) return this;
      return new TransformationMapProjection(this.srsTransformationService, coordinateSrid, this);
    }
    public override IPrintingBounds CreatePrintingBounds()
    {
      return new LinearPrintingBounds(this);
    }
    public override PointF2 Project(IPointD2 mapCoords)
    {
      // Example: a zoom parameter of 1 and ScaleConstant 2 give zoomCoeff 1. With a 101-wide
      // viewport, viewWidthHalf is 50, so a point 10 units east of the center lands at x 60, and
      // one 10 units north lands at viewHeightHalf − 10.
      double cx = (mapCoords.X - this.centerX) * this.zoomCoeff;
      double cy = (mapCoords.Y - this.centerY) * this.zoomCoeff;
      return new PointF2((float)(cx + this.viewWidthHalf), (float)(- cy + this.viewHeightHalf));
    }
    public override IPointF2List Project(IPointD2List mapPoints)
    {
      PointF2Array viewpoints = new PointF2Array(mapPoints.PointsCount);
      mapPoints.ForEachPoint(delegate(int i, Double mx, Double my)
      {
        float cx = (float)((mx - this.centerX) * this.zoomCoeff + this.viewWidthHalf);
        float cy = (float)(this.viewHeightHalf - (my - this.centerY) * this.zoomCoeff);
        viewpoints.SetPoint(i, cx, cy);
      }
      );
      return viewpoints;
    }
    /// <summary>
    /// Points too close to the last kept point are dropped, while the first and last input points
    /// are always kept; PointsCount is trimmed at the end.
    /// </summary>
    public override IPointF2List Project(IPointD2List mapPoints, double tolerance)
    {
      int pointsCount = mapPoints.PointsCount;
      var viewpoints = new PointF2Array(pointsCount);
      int actualPointsCount = 0;
      // The tolerance is compared with a squared view distance. For example, tolerance 4 at
      // rendering scale 2 gives 1, so a point within 1 view unit of the previous kept point is
      // skipped.
      double minSquareDistance = tolerance / (this.Viewport.RenderingScale * this.Viewport.RenderingScale);
      float x0 = 0;
      float y0 = 0;
      mapPoints.ForEachPoint(delegate(int i, Double mx, Double my)
      {
        float cx = (float)((mx - this.centerX) * this.zoomCoeff + this.viewWidthHalf);
        float cy = (float)(this.viewHeightHalf - (my - this.centerY) * this.zoomCoeff);
        if (actualPointsCount > 0 && i < pointsCount - 1)
        {
          float dx = cx - x0;
          float dy = cy - y0;
          if (dx * dx + dy * dy <= minSquareDistance)
          {
            //no point in adding this point - the difference is negligible
            return;
          }
        }
        viewpoints.SetPoint(actualPointsCount, cx, cy);
        x0 = cx;
        y0 = cy;
        actualPointsCount++;
      }
      );
      viewpoints.PointsCount = actualPointsCount;
      return viewpoints;
    }
    public override PointD2 Unproject(Point2<Int32> viewCoords)
    {
      return this.Unproject(new PointF2(viewCoords.X, viewCoords.Y));
    }
    public override PointD2 Unproject(IPointF2 viewCoords)
    {
      // Inverse of Project; the Y term is negated because view Y grows downward.
      double cx = ((viewCoords.X - this.viewWidthHalf) / zoomCoeff) + this.centerX;
      double cy = ((-viewCoords.Y + this.viewHeightHalf) / zoomCoeff) + this.centerY;
      return new PointD2(cx, cy);
    }
    /// <summary>
    /// The area and point tests check against the buffered visible bounds, not the exact ones.
    /// </summary>
    public override Boolean IsHidden(Bounds2 mapArea)
    {
      return (!this.visibleBoundsWithBuffer.IntersectsWith(mapArea));
    }
    public override Boolean IsHidden(IPointD2 mapPoint)
    {
      return (!this.visibleBoundsWithBuffer.IsInside(mapPoint));
    }
    public override Boolean IsHidden(IPointD2 mapPoint, Double radius)
    {
      PointF2 vp = this.Project(mapPoint);
      // The radius is taken in view units and rounded up, so 2.1 becomes 3.
      return (!this.Viewport.IsVisible(vp.X, vp.Y, (int)Math.Ceiling(radius)));
    }
    public override IList<MapProjectionParameter> FetchProjectionParameters(IMapObserver observer)
    {
      return new List<MapProjectionParameter>
               {
                 new MapProjectionParameter("center X", "cent. x", MapProjectionParameterType.Angle, observer.GetParameter<Double>(ObserverParameterKeys.CenterX)),
                 new MapProjectionParameter("center Y", "cent. y", MapProjectionParameterType.Angle, observer.GetParameter<Double>(ObserverParameterKeys.CenterY)),
                 new MapProjectionParameter("zoom", "zoom", MapProjectionParameterType.Scalar, observer.GetParameter<Double>(ObserverParameterKeys.Zoom)),
               };
    }
    public override IGeometryBounds GetMapClippingBounds()
    {
      return new RectangularGeometryBounds(this.CoordinateSrid, this.visibleBounds);
    }
    /// <summary>
    /// Cell size is the visible extent divided by the viewport's scaled size. With a flipped Y axis
    /// the cell height is negative and the origin starts from MaxY. Example: visible X from 0 to
    /// 100 over a scaled width of 50 gives cell width 2 and origin X 1, the middle of the first
    /// cell.
    /// </summary>
    public override BitmapGeorefData ConstructBitmapGeoref(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
    {
      BitmapGeorefData br = new BitmapGeorefData
                              {
                                Srid = this.MapSrid,
                                CellWidth = this.visibleBounds.DeltaX / this.Viewport.ScaledWidth,
                                CellHeight = (this.IsYAxisFlipped ? -1 : +1) * this.visibleBounds.DeltaY / this.Viewport.ScaledHeight,
                              };
      br.Origin = new PointD2(this.visibleBounds.MinX + br.CellWidth / 2, (this.IsYAxisFlipped ? this.visibleBounds.MaxY : this.visibleBounds.MinY) + br.CellHeight / 2);
      return br;
    }

    protected ISrsTransformationService SrsTransformationService
    {
      get { return this.srsTransformationService; }
    }

    /// <summary>
    /// Constants must be recalculated first, since RecalculateVisibleBounds calls Unproject, which
    /// reads them.
    /// </summary>
    override protected void RecalculateViewParameters()
    {
      this.RecalculateViewConstants();
      this.RecalculateVisibleBounds();
    }
    private void RecalculateViewConstants()
    {
      #region Setting missing observer parameters to default values
      // Missing center and zoom values are written back into the observer with defaults 0, 0 and
      // 1, so later reads find them.
      if (!this.Observer.HasParameter(ObserverParameterKeys.CenterX))
        this.Observer.SetParameter(ObserverParameterKeys.CenterX, 0.0);
      if (!this.Observer.HasParameter(ObserverParameterKeys.CenterY))
        this.Observer.SetParameter(ObserverParameterKeys.CenterY, 0.0);
      if (!this.Observer.HasParameter(ObserverParameterKeys.Zoom))
        this.Observer.SetParameter(ObserverParameterKeys.Zoom, 1.0);
      #endregion
      this.centerX = this.Observer.GetParameter<double>(ObserverParameterKeys.CenterX);
      this.centerY = this.Observer.GetParameter<double>(ObserverParameterKeys.CenterY);
      double zoomValue = Math.Pow(2, this.Observer.GetParameter<double>(ObserverParameterKeys.Zoom));
      this.zoomCoeff = zoomValue / this.ScaleConstant;
      // Half of LogicalWidth − 1 puts the center on pixel centers; a width of 1000 gives 499.5.
      this.viewWidthHalf = ((this.Viewport.LogicalWidth - 1) / 2F);
      this.viewHeightHalf = ((this.Viewport.LogicalHeight - 1) / 2F);
    }
    private void RecalculateVisibleBounds()
    {
      this.visibleBounds = new Bounds2();
      // The corners are shifted by half a pixel to reach the outer edges of the edge pixels, and
      // they include the viewport's X and Y offset.
      PointD2 upperLeft = this.Unproject(new PointF2(this.Viewport.X - 0.5F, this.Viewport.Y - 0.5F));
      PointD2 lowerRight = this.Unproject(new PointF2(this.Viewport.X + this.Viewport.LogicalWidth - 0.5F, this.Viewport.Y + this.Viewport.LogicalHeight - 0.5F));
      this.visibleBounds = new Bounds2();
      // ExtendToCover orders the two corners, since the Y flip makes the upper-left corner the
      // map's maximum Y.
      this.visibleBounds.ExtendToCover(upperLeft);
      this.visibleBounds.ExtendToCover(lowerRight);
      this.visibleBoundsWithBuffer = this.visibleBounds.InflateBy(1.1);
    }

    private Single viewWidthHalf;
    private Single viewHeightHalf;
    private Bounds2 visibleBounds;
    private Bounds2 visibleBoundsWithBuffer;
    private double centerX;
    private double centerY;
    private double zoomCoeff;
    private Bounds2 projectionBounds;
    private readonly ISrsTransformationService srsTransformationService;
  }
}
