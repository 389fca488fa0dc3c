using System.Collections.Generic;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// Satisfied when all of the conditions are ("a AND b"). Evaluation stops at the first condition that
	/// decides the result.
	/// </summary>
	public class AndCondition : JoinedConditions
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AndCondition"/> class.
		/// </summary>
		/// <param name="conditions">The conditions, at least one.</param>
		public AndCondition(IEnumerable<ISpatialCondition> conditions)
			: base(conditions, false, "AND")
		{
		}
	}
}
