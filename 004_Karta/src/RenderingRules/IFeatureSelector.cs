using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Selects the features (declared in the ruleset's features section) that a rule or an
    /// <c>if</c> step applies to.
    /// </summary>
    public interface IFeatureSelector
    {
        /// <summary>
        /// Tells whether the feature is selected.
        /// </summary>
        bool IsMatch(FeatureReference featureReference);
    }
}
