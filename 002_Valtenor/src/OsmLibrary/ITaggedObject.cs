namespace Valtenor.OsmLibrary
{
    /// <summary>
    /// An object carrying key/value tags (OSM elements, GPS tracks, features...).
    /// </summary>
    public interface ITaggedObject
    {
        /// <summary>
        /// Determines whether the object has a tag with the specified key.
        /// </summary>
        /// <param name="key">The tag key.</param>
        /// <returns><c>true</c> if the tag exists; otherwise, <c>false</c>.</returns>
        bool HasTag(string key);

        /// <summary>
        /// Gets the value of the tag with the specified key.
        /// </summary>
        /// <param name="key">The tag key.</param>
        /// <returns>The tag value or <c>null</c> if the object has no such tag.</returns>
        string GetTagValue(string key);
    }
}
