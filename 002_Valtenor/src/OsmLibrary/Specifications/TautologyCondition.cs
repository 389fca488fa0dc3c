using System.Collections.Generic;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// A condition every object satisfies (an empty condition text).
	/// </summary>
	public class TautologyCondition : ISpatialCondition
	{
		/// <inheritdoc />
		public bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context)
		{
			return true;
		}

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
		}

		public override string ToString()
		{
			return "TautologyCondition";
		}
	}
}
