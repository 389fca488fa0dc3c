using System;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// The default <see cref="ISpatialConditionEvaluationContext"/>.
	/// </summary>
	public class SpatialConditionEvaluationContext : ISpatialConditionEvaluationContext
	{
		private readonly ISpatialConditionFunctionsRegistry functionsRegistry;

		/// <summary>
		/// Initializes a new instance of the <see cref="SpatialConditionEvaluationContext"/> class.
		/// </summary>
		/// <param name="functionsRegistry">The functions registry.</param>
		public SpatialConditionEvaluationContext(ISpatialConditionFunctionsRegistry functionsRegistry)
		{
			if (functionsRegistry == null)
			{
				throw new ArgumentNullException("functionsRegistry");
			}

			this.functionsRegistry = functionsRegistry;
		}

		/// <inheritdoc />
		public ISpatialConditionFunctionsRegistry FunctionsRegistry
		{
			get { return this.functionsRegistry; }
		}
	}
}
