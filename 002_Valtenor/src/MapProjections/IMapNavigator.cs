using System;
using Valtenor.Geometry;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// Moves and zooms a map projection by changing its observer's parameters.
  /// </summary>
  public interface IMapNavigator
  {
    /// <summary>
    /// The raw observer zoom value.
    /// </summary>
    double ZoomFactor { get; }

    void ZoomBy(double zoomChangeFactor, int viewX, int viewY, Boolean centerOnViewPoint);
    void ZoomToArea(Bounds2 mapArea, Single paddingFactor);
    void ZoomToViewArea(Single x1, Single y1, Single x2, Single y2);
    void CenterMapOnPoint(IPointD2 mapCenter);
    void CenterMapOnPoint(IPointD2 mapCenter, Double zoomFactor);
    /// <summary>
    /// Moves the map so that the reference map point comes under the view point.
    /// </summary>
    void MoveByReferencePoint(IPointD2 referencePoint, Point2<int> viewPoint);
    /// <summary>
    /// The map scale denominator at the given resolution in pixels per inch.
    /// </summary>
    double GetMapScale(double ppi);
    void SetMapScale(double mapScale, double ppi);
    void SetZoom(double zoomFactor);
  }
}
