namespace Valtenor.OsmLibrary
{
    using System.Collections.Generic;

    /// <summary>
    /// An object that carries several sets of tags, for example a way together with the relations
    /// it is a member of.
    /// </summary>
    public interface IMultiTaggedObject
    {
        /// <summary>
        /// Lists each set of tags (occurrence) of the object, the object's own tags first.
        /// </summary>
        /// <returns>The occurrences.</returns>
        IList<ITaggedObject> ListOccurrences();
    }
}
