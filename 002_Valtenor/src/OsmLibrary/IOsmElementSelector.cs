namespace Valtenor.OsmLibrary
{
    /// <summary>
    /// Decides whether an OSM element (or its parent relation) is selected.
    /// </summary>
    public interface IOsmElementSelector
    {
        /// <summary>
        /// Determines whether the element matches the selector.
        /// </summary>
        /// <param name="parentRelation">The relation the element is a member of, or <c>null</c>.</param>
        /// <param name="element">The element.</param>
        /// <returns><c>true</c> if the element matches.</returns>
        bool IsMatch(OsmRelation parentRelation, OsmObjectBase element);
    }
}
