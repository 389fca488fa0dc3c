namespace Valtenor.OsmLibrary
{
    /// <summary>
    /// The JOSM editing action stored in the "action" attribute of an element. The integer values
    /// index the formatting table of <see cref="InMemoryOsmDatabase.FormatJosmObjectAction"/>.
    /// </summary>
    public enum JosmObjectAction
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,

        /// <summary>
        /// The element was deleted.
        /// </summary>
        Delete = 1,

        /// <summary>
        /// The element was modified.
        /// </summary>
        Modify = 2,
    }
}
