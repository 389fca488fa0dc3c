namespace Valtenor.OsmLibrary.Specifications
{
    using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

    /// <summary>
    /// What spatial conditions need while they are matched or validated.
    /// </summary>
    public interface ISpatialConditionEvaluationContext
    {
        /// <summary>
        /// Gets the functions available to conditions.
        /// </summary>
        ISpatialConditionFunctionsRegistry FunctionsRegistry { get; }
    }
}
