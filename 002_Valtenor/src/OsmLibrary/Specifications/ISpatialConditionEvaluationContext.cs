using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Valtenor.OsmLibrary.Specifications
{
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
