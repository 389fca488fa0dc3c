using System;
using Valtenor.Cartography;
using Valtenor.Geometry;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// Navigator of a <see cref="LinearProjectionBase"/>: the view scale is 2^zoom / ScaleConstant
  /// view units per map unit (map units are metres), the zoom stays within MinZoom..MaxZoom and the
  /// centre within the projection bounds.
  /// </summary>
  public class LinearNavigator : MapNavigatorBase
  {
    /// <summary>
    /// Metres per inch, to turn a resolution in pixels per inch into pixels per metre.
    /// </summary>
    private const double MetersPerInch = 0.0254;

    public LinearNavigator(LinearProjectionBase projection, IMapObserver observer, IMapViewport viewport)
      : base(projection, observer, viewport)
    {
      this.linearProjection = projection;
    }

    public override void CenterMapOnPoint(IPointD2 mapCenter)
    {
      this.Observer.SetParameter(ObserverParameterKeys.CenterX, MathExt.MinMax(mapCenter.X, this.MinCenterX, this.MaxCenterX));
      this.Observer.SetParameter(ObserverParameterKeys.CenterY, MathExt.MinMax(mapCenter.Y, this.MinCenterY, this.MaxCenterY));
      this.Observer.ApplyChanges();
    }

    public override void CenterMapOnPoint(IPointD2 mapCenter, Double zoomFactor)
    {
      this.Observer.SetParameter(ObserverParameterKeys.Zoom, this.LimitZoom(zoomFactor));
      this.Observer.SetParameter(ObserverParameterKeys.CenterX, MathExt.MinMax(mapCenter.X, this.MinCenterX, this.MaxCenterX));
      this.Observer.SetParameter(ObserverParameterKeys.CenterY, MathExt.MinMax(mapCenter.Y, this.MinCenterY, this.MaxCenterY));
      this.Observer.ApplyChanges();
    }

    /// <summary>
    /// One view unit covers ScaleConstant / 2^zoom metres of map and 0.0254 / ppi metres of
    /// paper; the scale is their ratio.
    /// </summary>
    public override double GetMapScale(double ppi)
    {
      double zoom = this.Observer.GetParameter<Double>(ObserverParameterKeys.Zoom);
      double metersPerViewUnit = this.linearProjection.ScaleConstant / Math.Pow(2, zoom);
      return metersPerViewUnit * ppi / MetersPerInch;
    }

    public override void SetMapScale(double mapScale, double ppi)
    {
      double metersPerViewUnit = mapScale * MetersPerInch / ppi;
      double zoom = Math.Log(this.linearProjection.ScaleConstant / metersPerViewUnit, 2);
      this.Observer.SetParameter(ObserverParameterKeys.Zoom, this.LimitZoom(zoom));
      this.Observer.ApplyChanges();
    }

    public override void SetZoom(double zoomFactor)
    {
      this.Observer.SetParameter(ObserverParameterKeys.Zoom, this.LimitZoom(zoomFactor));
      this.Observer.ApplyChanges();
    }

    /// <summary>
    /// Shifts the centre by the distance between the reference point and the map point now under
    /// the view point, which drags the reference point there.
    /// </summary>
    public override void MoveByReferencePoint(IPointD2 referencePoint, Point2<int> viewPoint)
    {
      PointD2 pointOnMap = this.Projection.Unproject(viewPoint);
      this.Observer.IncreaseParameter(ObserverParameterKeys.CenterX, referencePoint.X - pointOnMap.X, this.MinCenterX, this.MaxCenterX);
      this.Observer.IncreaseParameter(ObserverParameterKeys.CenterY, referencePoint.Y - pointOnMap.Y, this.MinCenterY, this.MaxCenterY);
      this.Observer.ApplyChanges();
    }

    /// <summary>
    /// Offsets are fractions of the view size (0.5 targets the right or bottom edge); a null offset
    /// leaves that axis centred.
    /// </summary>
    public override void MoveByScreen(double? screenDx, double? screenDy)
    {
      double targetScreenX = this.Viewport.X + (this.Viewport.LogicalWidth / 2.0);
      double targetScreenY = this.Viewport.Y + (this.Viewport.LogicalHeight / 2.0);
      if (screenDx != null)
        targetScreenX += screenDx.Value * this.Viewport.LogicalWidth;
      if (screenDy != null)
        targetScreenY += screenDy.Value * this.Viewport.LogicalHeight;
      PointD2 targetMapPoint = this.Projection.Unproject(new PointF2((float)targetScreenX, (float)targetScreenY));
      this.CenterMapOnPoint(targetMapPoint);
    }

    /// <summary>
    /// Multiplies the zoom value; unless centring on the view point, the map point under it stays
    /// in place.
    /// </summary>
    public override void ZoomBy(double zoomChangeFactor, int viewX, int viewY, Boolean centerOnViewPoint)
    {
      PointD2 pointBefore = this.Projection.Unproject(new Point2<int>(viewX, viewY));
      if (centerOnViewPoint)
      {
        double newZoom = this.Observer.GetParameter<Double>(ObserverParameterKeys.Zoom) * zoomChangeFactor;
        this.CenterMapOnPoint(pointBefore, newZoom);
        return;
      }

      this.Observer.MultiplyParameter(ObserverParameterKeys.Zoom, zoomChangeFactor, this.linearProjection.MinZoom, this.linearProjection.MaxZoom);
      this.Observer.ApplyChanges();
      PointD2 pointAfter = this.Projection.Unproject(new Point2<int>(viewX, viewY));
      this.Observer.IncreaseParameter(ObserverParameterKeys.CenterX, pointBefore.X - pointAfter.X, this.MinCenterX, this.MaxCenterX);
      this.Observer.IncreaseParameter(ObserverParameterKeys.CenterY, pointBefore.Y - pointAfter.Y, this.MinCenterY, this.MaxCenterY);
      this.Observer.ApplyChanges();
    }

    /// <summary>
    /// Centres on the area and picks the largest zoom at which the area, enlarged by the padding
    /// factor, fits the viewport on both axes.
    /// </summary>
    public override void ZoomToArea(Bounds2 mapArea, Single paddingFactor)
    {
      double viewUnitsPerMeterX = this.Viewport.LogicalWidth / (mapArea.DeltaX * paddingFactor);
      double viewUnitsPerMeterY = this.Viewport.LogicalHeight / (mapArea.DeltaY * paddingFactor);
      double viewUnitsPerMeter = Math.Min(viewUnitsPerMeterX, viewUnitsPerMeterY);
      double zoom = Math.Log(viewUnitsPerMeter * this.linearProjection.ScaleConstant, 2);
      this.CenterMapOnPoint(mapArea.Center, zoom);
    }

    private double LimitZoom(double zoom)
    {
      return MathExt.MinMax(zoom, this.linearProjection.MinZoom, this.linearProjection.MaxZoom);
    }

    private double MinCenterX
    {
      get { return this.linearProjection.ProjectionBounds != null ? this.linearProjection.ProjectionBounds.MinX : Double.MinValue; }
    }
    private double MaxCenterX
    {
      get { return this.linearProjection.ProjectionBounds != null ? this.linearProjection.ProjectionBounds.MaxX : Double.MaxValue; }
    }
    private double MinCenterY
    {
      get { return this.linearProjection.ProjectionBounds != null ? this.linearProjection.ProjectionBounds.MinY : Double.MinValue; }
    }
    private double MaxCenterY
    {
      get { return this.linearProjection.ProjectionBounds != null ? this.linearProjection.ProjectionBounds.MaxY : Double.MaxValue; }
    }

    private readonly LinearProjectionBase linearProjection;
  }
}
