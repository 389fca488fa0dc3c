using System.Collections.Generic;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// A specification of which elements form a feature: <see cref="Specification"/> (a condition on
	/// a target, with an optional child specification) or <see cref="CompositeSpecification"/>.
	/// </summary>
	public interface ISpatialSpecification
	{
		/// <summary>
		/// Reports problems of the specification's conditions into the errors list.
		/// </summary>
		void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors);
	}
}
