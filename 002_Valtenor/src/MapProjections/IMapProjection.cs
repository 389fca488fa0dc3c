using System;
using Valtenor.Geometry;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// Projects coordinates of CoordinateSrid into view coordinates and back, and tells whether
  /// something lies outside the view.
  /// </summary>
  public interface IMapProjection
  {
    int CoordinateSrid { get; }
    int MapSrid { get; }

    IMapProjection GetProjectionForSrid(int coordinateSrid);
    PointF2 Project(IPointD2 mapCoords);
    IPointF2List Project(IPointD2List mapPoints);
    /// <summary>
    /// Projects and drops points closer than the tolerance to the last kept one.
    /// </summary>
    IPointF2List Project(IPointD2List mapPoints, double tolerance);
    PointD2 Unproject(Point2<Int32> viewCoords);
    PointD2 Unproject(IPointF2 viewCoords);
    bool IsHidden(Bounds2 mapArea);
    bool IsHidden(IPointD2 mapPoint);
    /// <summary>
    /// The radius is in view units.
    /// </summary>
    bool IsHidden(IPointD2 mapPoint, double radius);
  }
}
