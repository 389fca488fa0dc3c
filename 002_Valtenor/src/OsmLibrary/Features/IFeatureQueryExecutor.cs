namespace Valtenor.OsmLibrary.Features
{
    using Valtenor.OsmLibrary.Specifications;

    /// <summary>
    /// Finds the elements of features in one data source.
    /// </summary>
    public interface IFeatureQueryExecutor
    {
        /// <summary>
        /// Finds the feature's elements.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="spatialConditionEvaluationContext">The context for the conditions.</param>
        /// <returns>The feature.</returns>
        IFeature FindFeature(FeatureQuery query, ISpatialConditionEvaluationContext spatialConditionEvaluationContext);
    }
}
