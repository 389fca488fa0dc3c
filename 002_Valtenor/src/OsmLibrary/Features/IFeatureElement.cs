namespace Valtenor.OsmLibrary.Features
{
    /// <summary>
    /// An element (point, polyline, polygon) of a feature. Elements carry tags so that spatial
    /// conditions can be matched against them.
    /// </summary>
    public interface IFeatureElement : ITaggedObject
    {
        /// <summary>
        /// Gets the description of the element (its type, ID, tags and properties).
        /// </summary>
        FeatureElementInfo ElementInfo { get; }
    }
}
