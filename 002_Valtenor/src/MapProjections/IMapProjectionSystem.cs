using System;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// A map projection bound to an observer (centre, zoom …) and a viewport; raises
  /// MapProjectionParametersChanged whenever either changes.
  /// </summary>
  public interface IMapProjectionSystem : IMapProjection
  {
    MapProjectionFlags ProjectionType { get; }
    IMapObserver Observer { get; }
    IMapViewport Viewport { get; }

    event EventHandler MapProjectionParametersChanged;

    IMapProjectionSystem CreateCopy(IMapViewport forViewport);
    IMapNavigator CreateNavigator();
    IGeometryBounds GetMapClippingBounds();
    void AssignToViewport(IMapViewport viewport);
    void ReleaseFromViewport();
    BitmapGeorefData ConstructBitmapGeoref(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService);
  }
}
