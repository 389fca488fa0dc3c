namespace Valtenor.OsmLibrary.Features
{
    /// <summary>
    /// What a feature is: its name and the kinds of elements it is made of.
    /// </summary>
    public interface IFeatureReference
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the element kinds.
        /// </summary>
        FeatureTypes FeatureTypes { get; }
    }
}
