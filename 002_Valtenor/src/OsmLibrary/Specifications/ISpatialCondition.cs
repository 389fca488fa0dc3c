using System.Collections.Generic;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// A condition on the tags (and, through functions, other properties) of an object.
	/// </summary>
	public interface ISpatialCondition
	{
		/// <summary>
		/// Determines whether the object satisfies the condition.
		/// </summary>
		bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context);

		/// <summary>
		/// Reports problems of the condition (unknown functions, bad arguments) into the errors list.
		/// </summary>
		void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors);
	}
}
