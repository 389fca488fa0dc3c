/*
 * Base for map navigators: it keeps the projection, observer and viewport it acts on, and leaves
 * zoom, pan, centering and map-scale operations to subclasses. ZoomToViewArea is built only from
 * Unproject and ZoomToArea.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.SpatialReferencing;

namespace Valtenor.MapProjections
{
  public abstract class MapNavigatorBase : IMapNavigator
  {
    protected MapNavigatorBase(IMapProjectionSystem projection, IMapObserver observer, IMapViewport viewport)
    {
      this.observer = observer;
      this.viewport = viewport;
      this.projection = projection;
    }

    /// <summary>
    /// Returns the raw Zoom observer parameter, which LinearProjectionBase raises 2 to the power
    /// of.
    /// </summary>
    public double ZoomFactor
    {
      get { return this.observer.GetParameter<Double>(ObserverParameterKeys.Zoom); }
    }

    protected IMapObserver Observer
    {
      get { return this.observer; }
    }
    protected IMapViewport Viewport
    {
      get { return this.viewport; }
    }
    protected IMapProjectionSystem Projection
    {
      get { return this.projection; }
    }

    public abstract void ZoomBy(double zoomChangeFactor, int viewX, int viewY, Boolean centerOnViewPoint);
    public abstract void ZoomToArea(Bounds2 mapArea, Single paddingFactor);
    /// <summary>
    /// Both view corners are unprojected through the navigator's projection and the resulting area
    /// is zoomed to with padding factor 1.
    /// </summary>
    public virtual void ZoomToViewArea(Single x1, Single y1, Single x2, Single y2)
    {
      PointD2 unprojectedPoint1 = this.projection.Unproject(new PointF2(x1, y1));
      PointD2 unprojectedPoint2 = this.projection.Unproject(new PointF2(x2, y2));
      Bounds2 area = new Bounds2(unprojectedPoint1, unprojectedPoint2);
      this.ZoomToArea(area, 1f);
    }
    public abstract void CenterMapOnPoint(IPointD2 mapCenter);
    public abstract void CenterMapOnPoint(IPointD2 mapCenter, Double zoomFactor);
    public abstract void MoveByReferencePoint(IPointD2 referencePoint, Point2<int> viewPoint);
    public abstract void MoveByScreen(double? screenDx, double? screenDy);
    public abstract double GetMapScale(double ppi);
    public abstract void SetMapScale(double mapScale, double ppi);
    public abstract void SetZoom(double zoomFactor);

    private readonly IMapObserver observer;
    private readonly IMapViewport viewport;
    private readonly IMapProjectionSystem projection;
  }

  public static class MapNavigatorExtensions
  {
    /// <summary>
    /// Multiplies the current zoom parameter rather than adding to it; a ZoomFactor of 4 and a
    /// change factor of 1.5 call SetZoom(6).
    /// </summary>
    public static void ZoomBy(this IMapNavigator mapNavigator, double zoomChangeFactor)
    {
      mapNavigator.SetZoom(mapNavigator.ZoomFactor * zoomChangeFactor);
    }
  }
}
