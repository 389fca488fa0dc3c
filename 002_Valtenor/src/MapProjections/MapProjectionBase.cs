/*
 * Base for map projections: it holds the coordinate and map SRIDs, an observer with the view
 * parameters, and the viewport being drawn to. It declares the projection operations that
 * subclasses implement. Observer changes and viewport resizes both run RecalculateViewParameters
 * and then raise MapProjectionParametersChanged, so a subclass's cached view constants stay in
 * step with its inputs. AssignToViewport moves the resize subscription to a new viewport and
 * recalculates at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;


namespace Valtenor.MapProjections
{
  public abstract class MapProjectionBase : IMapProjectionSystem, IMapProjection
  {
    /// <summary>
    /// The observer and viewport come from field initializers, which run before this body, so both
    /// exist when their events are subscribed here.
    /// </summary>
    protected MapProjectionBase(Int32 coordinateSrid, Int32 mapSrid)
    {
      this.coordinateSrid = coordinateSrid;
      this.mapSrid = mapSrid;
      this.observer.ObserverChanged += this.OnObserverPositionChanged;
      this.viewport.ViewportResized += this.OnMapDisplayResized;
    }

    public abstract MapProjectionFlags ProjectionType { get; }

    public abstract IMapProjectionSystem CreateCopy(IMapViewport forViewport);

    public int CoordinateSrid
    {
      get { return this.coordinateSrid; }
    }
    public int MapSrid
    {
      get { return this.mapSrid; }
    }

    public IMapObserver Observer
    {
      get { return this.observer; }
    }
    public IMapViewport Viewport
    {
      get { return this.viewport; }
    }
    public abstract IMapProjection GetProjectionForSrid(Int32 coordinateSrid);
    public abstract PointF2 Project(IPointD2 mapCoords);
    public abstract IPointF2List Project(IPointD2List mapPoints);
    public abstract IPointF2List Project(IPointD2List mapPoints, double tolerance);
    public abstract PointD2 Unproject(Point2<Int32> viewCoords);
    public abstract PointD2 Unproject(IPointF2 viewCoords);
    public abstract IMapNavigator CreateNavigator();
    public abstract IGeometryBounds GetMapClippingBounds();
    public abstract IPrintingBounds CreatePrintingBounds();
    public abstract Boolean IsHidden(Bounds2 mapArea);
    public abstract Boolean IsHidden(IPointD2 mapPoint);
    public abstract Boolean IsHidden(IPointD2 mapPoint, Double radius);
    /// <summary>
    /// Appends the unprojected view point as longitude and latitude to the list from
    /// FetchProjectionParameters, which must therefore return a list that accepts Add.
    /// </summary>
    public virtual IList<MapProjectionParameter> FetchProjectionParametersForViewPoint(IMapObserver observer, Point2<Int32> viewPoint)
    {
      IList<MapProjectionParameter> parameters = this.FetchProjectionParameters(observer);
      PointD2 unprojectedPoint = this.Unproject(viewPoint);
      parameters.Add(new MapProjectionParameter("longitude", "lon", MapProjectionParameterType.Angle, unprojectedPoint.X));
      parameters.Add(new MapProjectionParameter("latitude", "lat", MapProjectionParameterType.Angle, unprojectedPoint.Y));
      return parameters;
    }
    public abstract IList<MapProjectionParameter> FetchProjectionParameters(IMapObserver observer);
    public abstract BitmapGeorefData ConstructBitmapGeoref(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService);

    public event EventHandler MapProjectionParametersChanged;

    /// <summary>
    /// Copies parameters into the existing observer instead of replacing it, so the ObserverChanged
    /// subscription made in the constructor stays in place.
    /// </summary>
    public virtual void SetProjectionParameters(IMapObserver observer)
    {
      this.observer.CopyParametersFrom(observer);
    }
    /// <summary>
    /// Unsubscribing first stops resizes of the old viewport from recalculating this projection,
    /// and the immediate recalculation makes the cached values match the new viewport.
    /// </summary>
    public void AssignToViewport(IMapViewport viewport)
    {
      this.ReleaseFromViewport();
      this.viewport = viewport;
      this.viewport.ViewportResized += this.OnMapDisplayResized;
      this.RecalculateViewParameters();
    }
    /// <summary>
    /// Only removes the resize handler; the viewport field still refers to the released viewport.
    /// </summary>
    public void ReleaseFromViewport()
    {
      this.viewport.ViewportResized -= this.OnMapDisplayResized;
    }

    [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
    protected void OnMapDisplayResized(object sender, EventArgs e)
    {
      this.RecalculateViewParameters();
      if (this.MapProjectionParametersChanged != null) this.MapProjectionParametersChanged(this, EventArgs.Empty);
    }
    [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
    protected void OnObserverPositionChanged(object sender, EventArgs e)
    {
      this.RecalculateViewParameters();
      if (this.MapProjectionParametersChanged != null) this.MapProjectionParametersChanged(this, EventArgs.Empty);
    }

    protected abstract void RecalculateViewParameters();

    private readonly Int32 coordinateSrid;
    private readonly Int32 mapSrid;
    private IMapObserver observer = new MapObserver();
    private IMapViewport viewport = new VirtualMapViewport();
  }
}
