using Valtenor.Geometry;
using Valtenor.OsmLibrary.Features;

namespace Karta.DataSources
{
    /// <summary>
    /// Gives a feature its bounds (in the feature's SRS): the union of the bounds of its points,
    /// polylines and polygons.
    /// </summary>
    public static class FeatureBoundsExtension
    {
        extension(IFeature feature)
        {
            public Bounds2 Bounds
            {
                get
                {
                    Bounds2 bounds = new Bounds2();
                    foreach (IFeaturePointElement point in feature.Points)
                    {
                        bounds.ExtendWith(point.Bounds);
                    }

                    foreach (IFeaturePolylineElement polyline in feature.GetPolylines(x => true, (a, b) => false))
                    {
                        bounds.ExtendWith(polyline.Bounds);
                    }

                    foreach (IFeaturePolygonElement polygon in feature.Polygons)
                    {
                        bounds.ExtendWith(polygon.Bounds);
                    }

                    return bounds;
                }
            }
        }
    }
}
