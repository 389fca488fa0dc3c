using System.Collections.Generic;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// Satisfied when any of the conditions are ("a OR b"). Evaluation stops at the first condition that
	/// decides the result.
	/// </summary>
	public class OrCondition : JoinedConditions
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrCondition"/> class.
		/// </summary>
		/// <param name="conditions">The conditions, at least one.</param>
		public OrCondition(IEnumerable<ISpatialCondition> conditions)
			: base(conditions, true, "OR")
		{
		}
	}
}
