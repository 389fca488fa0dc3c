namespace Valtenor.OsmLibrary.Features
{
    /// <summary>
    /// A polyline element of a feature.
    /// </summary>
    public interface IFeaturePolylineElement : IFeatureElement, IFeatureGeometryElement
    {
    }
}
